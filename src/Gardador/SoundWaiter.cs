/*
 * Starts a BGM track and returns an observable that completes once that track has loaded, begun
 * playing, and then stopped or been replaced. PrevClipName records the track that was playing
 * before the call.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Gardador
{
    public class SoundWaiter
    {
        public string PrevClipName { get; private set; } = string.Empty;

        public IObservable<Unit> PlayBgmAsObservable(string fileName, float fadeinDuration = 0f,
            float fadeoutDuration = 0.5f, float fadeinDelay = 0f)
        {
            PrevClipName = BGMPlayer.Instance.CurrentClipName;
            BGMPlayer.Instance.Play(fileName, fadeinDuration, fadeoutDuration, fadeinDelay);
            return Observable.FromCoroutine(() => WaitSound(fileName));
        }

        IEnumerator WaitSound(string fileName)
        {
            // Phase one waits for the clip to load and start; if BGMPlayer disappears, the loop
            // exits.
            while (!BGMPlayer.IsNullInstance)
            {
                if (BGMPlayer.Instance.IsLoadedAudioClip(fileName) && BGMPlayer.Instance.IsPlaying())
                {
                    break;
                }

                yield return null;
            }

            // Waits one frame before phase two begins.
            yield return new WaitForEndOfFrame();

            while (!BGMPlayer.IsNullInstance)
            {
                // Phase two ends when playback stops or another clip becomes current.
                if (!BGMPlayer.Instance.IsPlaying() || BGMPlayer.Instance.CurrentClipName != fileName)
                {
                    break;
                }

                yield return null;
            }
        }
    }
}
