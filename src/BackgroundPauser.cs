/*
 * Pauses the game and audio when the background flag turns true, and resumes them when it turns
 * false, but only if this class started the pause. On entering the background it records each
 * playlist's state, pauses the playing ones and the mixer, then calls PauseEnter. On return it
 * unpauses the mixer, resumes the recorded playing playlists, clears the record and calls
 * PauseExit. If something else had already paused the game, neither direction touches anything.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary> バックグランドになったら一時停止処理を行うクラス </summary>
    public class BackgroundPauser : IInitializable, IDisposable
    {
        [Inject]
        private IBackgroundExecutionDetector backgroundDetector;

        [Inject]
        private IPauseEventSetter pauseEventer;
        private readonly Dictionary<PlaylistController, PlaylistController.PlaylistStates> playListDictionary = new Dictionary<PlaylistController, PlaylistController.PlaylistStates>();
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// True only between a pause this class triggered and the next foreground change, so a
        /// pause started elsewhere is not lifted on return.
        /// </summary>
        private bool isPausedByBackGround;

        public void Initialize()
        {
            backgroundDetector.IsOnBackGround
                .DistinctUntilChanged()
                .Subscribe(isOnBackGround =>
                {
                    if (isOnBackGround)
                    {
                        if (!pauseEventer.IsPause)
                        {
                            PauseSounds();

                            //ゲームを止める
                            pauseEventer.PauseEnter();

                            isPausedByBackGround = true;
                        }
                    }
                    else
                    {
                        if (isPausedByBackGround)
                        {
                            UnpauseSounds();

                            pauseEventer.PauseExit();
                        }

                        isPausedByBackGround = false;
                    }
                })
                .AddTo(disposables);
        }

        public void Dispose()
        {
            playListDictionary.Clear();
            disposables.Dispose();
        }

        private void PauseSounds()
        {
            foreach (var playlist in PlaylistController.Instances)
            {
                var playlistState = playlist.PlaylistState;

                //再生中のプレイリストだけ一時停止状態にする
                if (!playListDictionary.TryAdd(playlist, playlistState) || playlistState != PlaylistController.PlaylistStates.Playing)
                {
                    continue;
                }

                playlist.PausePlaylist();
            }

            MasterAudio.PauseMixer();
        }

        private void UnpauseSounds()
        {
            MasterAudio.UnpauseMixer();

            foreach (var playlistPair in playListDictionary)
            {
                var playlist = playlistPair.Key;
                var playlistState = playlistPair.Value;

                if (playlistState != PlaylistController.PlaylistStates.Playing)
                {
                    continue;
                }

                //再生中のプレイリストだけ再生を再開する
                playlist.UnpausePlaylist();
            }

            // Clearing the record lets the next background entry save fresh states.
            playListDictionary.Clear();
        }
    }
}
