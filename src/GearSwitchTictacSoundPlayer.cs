/*
 * Reference-counts looping tick sounds by sound group name, so several gear switches sharing one
 * group keep a single loop. That loop stops only after each Play has been matched by a Stop. An
 * area-finished event from areaSequenceEvent force-stops every loop and forgets all counts.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class GearSwitchTictacSoundPlayer : IGearSwitchTictacSoundPlayer, IInitializable, IDisposable
    {
        private IDisposable areaSequenceEventDisposable;
        /// <summary>
        /// Holds one TictacSound per group name, created on the first Play and kept until the area
        /// finishes or the player is disposed.
        /// </summary>
        private readonly Dictionary<string, TictacSound> dictionary = new();
        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;

        void IInitializable.Initialize()
        {
            areaSequenceEventDisposable = areaSequenceEvent.OnAreaFinished
                .Subscribe(_ =>
                {
                    ForceAllStop();
                    dictionary.Clear();
                });
        }

        void System.IDisposable.Dispose()
        {
            areaSequenceEventDisposable.Dispose();
            dictionary.Clear();
        }

        void IGearSwitchTictacSoundPlayer.Play(string soundGroupName)
        {
            TictacSound tictacSound = null;
            if (!dictionary.TryGetValue(soundGroupName, out tictacSound))
            {
                tictacSound = new TictacSound(soundGroupName);
                dictionary.Add(soundGroupName, tictacSound);
            }
            tictacSound.Play();
        }

        void IGearSwitchTictacSoundPlayer.Stop(string soundGroupName)
        {
            // Stop never creates an entry, so stopping a name that was never played does nothing.
            if (dictionary.TryGetValue(soundGroupName, out var tictacSoundPlayer))
            {
                tictacSoundPlayer.Stop();
            }
        }

        private void ForceAllStop()
        {
            foreach (var kvp in dictionary)
            {
                kvp.Value.ForceStop();
            }
        }

        private class TictacSound
        {
            private string soundGroupName;
            private int playCount;
            private readonly ManuallySoundPlayer manuallySoundPlayer = new();

            public TictacSound(string soundGroupName)
            {
                this.soundGroupName = soundGroupName;
            }

            /// <summary>
            /// Only the first Play starts the sound; later calls only raise the count. Example:
            /// Play, Play, Stop keeps the loop running with a count of 1.
            /// </summary>
            public void Play()
            {
                if (playCount == 0)
                {
                    manuallySoundPlayer.Play(soundGroupName);
                }
                ++playCount;
            }

            public void Stop()
            {
                // A Stop at zero returns early, so the count never goes negative.
                if (playCount == 0)
                {
                    return;
                }

                --playCount;

                if (playCount <= 0)
                {
                    manuallySoundPlayer.Stop();
                }
            }

            public void ForceStop()
            {
                // Stops the sound regardless of the count, then resets the count to zero so the
                // next Play starts it again.
                if (manuallySoundPlayer.IsPlaying)
                {
                    manuallySoundPlayer.Stop();
                }
                playCount = 0;
            }
        }
    }
}
