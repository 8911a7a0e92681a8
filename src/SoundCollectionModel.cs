/*
 * Tracks background music for the sound collection: Initialize records the BGM playing before any
 * selection, and both play methods go through a MasterAudio playlist lookup by name. A name with
 * no matching playlist only logs a warning and leaves the track and playingSoundItemData
 * unchanged; playingSoundItemData is null after playing the default BGM or after OnDestroy.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;
using Zenject;

namespace Gardador.SBW {
    public class SoundCollectionModel : ISoundCollectionModelSetter, ISoundCollectionModel {
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IItemListData itemListData;
        
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;

        public SoundItemData PlayingSoundItemData => playingSoundItemData;

        public SoundItemData[] SoundItems => itemListData.SoundItems;

        private string defaultBGMName;
        private SoundItemData playingSoundItemData;
        
        public void Initialize() {
            // Skips capture while a selected sound is recorded, so defaultBGMName keeps the BGM
            // from before the first selection instead of a selected track.
            if ( playingSoundItemData != null ) {
                return;
            }
            defaultBGMName = BGMPlayer.Instance.BGMName;
        }
        
        public void PlayDefaultSound() => PlaySound(defaultBGMName);

        public void PlaySelectedSound(SoundItemData data) => PlaySound(data.ID.ToString(), data);
        
        public void OnDestroy() {
            playingSoundItemData = null;
        }

        /// <summary>
        /// True when the item is the default BGM with nothing selected, or when no BGM named by the
        /// item's ID is playing; false only when that ID's track is playing outside the
        /// default-with-no-selection case.
        /// </summary>
        public bool IsPlaySelectedSound(ItemID itemId) {
            if ( itemId.ToString() == defaultBGMName && playingSoundItemData == null ) {
                return true;
            }
            
            if ( BGMPlayer.Instance.IsPlaying(itemId.ToString()) == false ) {
                return true;
            }
            
            return false;
        }
        
        private void PlaySound(string name, SoundItemData data = null) {
            var list = MasterAudio.MusicPlaylists.Find(a => a.playlistName == name);
            if ( list == null ) {
                Debug.LogWarning($"{name}がプレイリストに存在しないため再生しませんでした");
                return;
            }
            
            BGMPlayer.Instance.Stop();
            BGMPlayer.Instance.Play(name);
            playingSoundItemData = data;
        }
    }
}
