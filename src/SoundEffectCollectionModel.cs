/*
 * Supplies the sound effect menu with group names from master data and the main page container
 * key, holds a PlayerInput set from outside, and plays a group by name.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;
using System.Collections.Generic;

namespace Gardador.SBW {
    public class SoundEffectCollectionModel : ISoundEffectCollectionModelSetter, ISoundEffectCollectionModel {
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private ISoundEffectGroupNamesMasterData soundEffectGroupNamesMasterData;
        
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private PlayerInput playerInput;

        public IReadOnlyList<string> SoundGroupNames => soundEffectGroupNamesMasterData.SoundGroupNames;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        
        public PlayerInput PlayerInput => playerInput;
        
        public void SetPlayerInput(PlayerInput playerInput) {
            this.playerInput = playerInput;
        }
        
        public void Play(string groupName) {
            // Stops playing instances of the group first, so repeated submits restart the sound
            // rather than layering copies.
            MasterAudio.StopAllOfSound(groupName);
            MasterAudio.PlaySoundAndForget(groupName);
        }
        
        public void OnDestroy() {
            disposables?.Clear();
        }
    }
}
