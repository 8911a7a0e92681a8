/*
 * Plays background music through three MasterAudio playlist controllers: one for intros, one for
 * the main track, and one for an SE playlist that runs alongside certain tracks. Play waits for
 * MasterAudioLoader and may play an intro whose entry names the requested track. It then waits a
 * configured number of seconds and hands off to StartBGM, which starts the track and its paired SE
 * playlist. playingBGMName is the shared record of the requested track: Stop clears it, and a
 * pending intro wait checks it before continuing. One CancellationTokenSource covers the pending
 * wait and is cancelled by the next Play or by OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;
using Cysharp.Threading.Tasks;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Gardador.SBW
{
    /// <summary>
    /// BGMを再生する機能
    /// </summary>
    public class BGMPlayer : SingletonMonoBehaviour<BGMPlayer>
    {
        /// <summary>
        /// Entries are matched by their BGM field, so a requested track gets its intro from here.
        /// The first matching entry wins.
        /// </summary>
        [SerializeField] private List<IntroBGM> IntroBGMList = new List<IntroBGM>();
        /// <summary>
        /// Pairs a track name with an SE playlist that starts together with it. The first matching
        /// entry wins.
        /// </summary>
        [SerializeField] private List<SynchronizeBgmSE> SynchronizeBgmSEList = new List<SynchronizeBgmSE>();
        
        [SerializeField] private PlaylistController bgmController;
        [SerializeField] private PlaylistController introController;
        [SerializeField] private PlaylistController synchronizeSEController;
        
        /// <summary>
        /// 実行中のBGM
        /// </summary>
        private string playingBGMName;

        /// <summary>
        /// 実行中のBGM
        /// </summary>
        public string BGMName => playingBGMName;

        /// <summary>
        /// Set only while an intro wait may be pending. Play replaces it and OnDestroy cancels it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        
        /// <summary>
        /// BGM音量
        /// </summary>
        public float Volume
        {
            // Reads and writes the main track controller only; the intro and paired SE playlists
            // keep their own volume.
            get => bgmController.PlaylistVolume;
            set => bgmController.PlaylistVolume = value;
        }

        /// <summary>
        /// 開始時のイントロが設定されているMusic
        /// </summary>
        [Serializable]
        public class IntroBGM
        {
            [SerializeField] [Playlist] private string intro;
            [SerializeField] [Playlist] private string bgm;
            [SerializeField] private float bgmStartWait;

            public string Intro => intro;
            public string BGM => bgm;
            public float BGMWaitTime => bgmStartWait;
        }
        
        /// <summary>
        /// Music寺との同期するSE
        /// </summary>
        [Serializable]
        public class SynchronizeBgmSE
        {
            [SerializeField] [Playlist] private string bgm;
            [SerializeField] [Playlist] private string se;

            public string BGM => bgm;
            public string SE => se;
        }

        /// <summary>
        /// BGM再生
        /// 同じ名前なら重複再生を防ぐ
        /// </summary>
        public async void Play(string bgmName)
        {
            // MasterAudioのロード完了を待つ
            await UniTask.WaitUntil(() => MasterAudioLoader.IsLoadCompleted());


            // すでに再生しているなら、何もしない
            if (playingBGMName == bgmName && bgmController.PlaylistState == PlaylistController.PlaylistStates.Playing)
            {
                return;
            }

            // Cancelling makes an earlier call that is still in its intro delay return early, so
            // two requests never both go on to start a track.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
            
            // 再生するBGM名を保存
            this.playingBGMName = bgmName;

            // イントロが設定されているか検索
            var introBgm = FindIntroBGM(bgmName);

            // With no intro, the intro controller is stopped so that a previous intro does not
            // keep playing over the new track.
            if (introBgm == null)
            {
                introController.StopPlaylist(false);
                StartBGM(bgmName);
                return;
            }

            // A fresh source is made for each intro, and its token goes to the delay below.
            cancellationTokenSource = new CancellationTokenSource();
            
            // BGMの停止
            bgmController.StopPlaylist(false);
            // イントロが設定されているので再生
            introController.StartPlaylist(introBgm.Intro, null);
            
            // イントロのクリップ長に応じて再生
            if (await UniTask.Delay((int)(introBgm.BGMWaitTime * 1000), ignoreTimeScale: true, cancellationToken: cancellationTokenSource.Token).SuppressCancellationThrow())
            {
                // SuppressCancellationThrow yields true when the delay was cancelled by a newer
                // Play or by OnDestroy, and the method then leaves the controllers alone. Example:
                // a wait time of 2.5 becomes a 2500 ms delay on unscaled time, so a changed
                // Time.timeScale does not stretch it.
                return;
            }
            
            // UniTask中に停止していなければBGM再生
            if (this.playingBGMName != bgmName)
            {
                // Stop sets the name to empty and a newer Play sets another name. Either one keeps
                // this request from starting its track after the delay.
                return;
            }
            // The entry's BGM equals bgmName here, because the entry was found by that field.
            StartBGM(introBgm.BGM);
        }
        
        /// <summary>
        /// 再生を停止
        /// </summary>
        public void Stop()
        {
            // イントロを停止
            introController.StopPlaylist(false);
            // BGMの停止
            bgmController.StopPlaylist(false);
            // SEの停止
            synchronizeSEController.StopPlaylist(false);
            
            // Cleared so that IsPlaying reports false and a pending intro wait does not go on to
            // start its track.
            playingBGMName = string.Empty;
        }

        /// <summary>
        /// 再生中かどうか
        /// </summary>
        public bool IsPlaying(string bgmName)
        {
            // Returns true only when bgmName is the last requested track and either the intro or
            // the main controller is in a state other than NotInScene or Stopped. The paired SE
            // controller is not consulted.
            if (playingBGMName != bgmName)
            {
                return false;
            }

            return IsPlaying(bgmController) || IsPlaying(introController);
        }

        /// <summary>
        /// Cancels any pending intro wait so that it does not resume against a destroyed player.
        /// </summary>
        private void OnDestroy()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// イントロ検索
        /// </summary>
        private IntroBGM FindIntroBGM(string bgm)
        {
            // Searches the list in order and returns null when no entry names this track, which
            // Play treats as no intro.
            foreach (var introBgm in IntroBGMList)
            {
                if (introBgm.BGM == bgm)
                {
                    return introBgm;
                }
            }

            return null;
        }

        /// <summary>
        /// Any state other than NotInScene and Stopped counts as playing.
        /// </summary>
        private bool IsPlaying(PlaylistController controller)
        {
            // シーンに存在しない or 演奏停止
            var state = controller.PlaylistState;
            switch (state)
            {
                case PlaylistController.PlaylistStates.NotInScene:
                case PlaylistController.PlaylistStates.Stopped:
                    return false;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// BGM再生
        /// </summary>
        private void StartBGM(string bgmName)
        {
            // BGMの再生
            bgmController.StartPlaylist(bgmName);

            // 同期するSEを検索
            var seBgm = FindSynchronizeSE(bgmName);

            // With no pairing, the SE controller is stopped so that the previous track's SE does
            // not continue under this one.
            if (seBgm == null)
            {
                // SEの再生停止
                synchronizeSEController.StopPlaylist(false);
                return;
            }

            // SEの再生
            synchronizeSEController.StartPlaylist(seBgm.SE);
        }

        /// <summary>
        /// 同期SE検索
        /// </summary>
        private SynchronizeBgmSE FindSynchronizeSE(string bgm)
        {
            // Searches the list in order; null means the track has no paired SE.
            foreach (var sbs in SynchronizeBgmSEList)
            {
                if (sbs.BGM == bgm)
                {
                    return sbs;
                }
            }

            return null;
        }
    }
}
