/*
 * Chooses which shot sound plays by keeping an ordered list in which the most recently added entry
 * wins. A sound reserved for a buff is pushed when that buff is added and removed when the buff
 * ends, so the previous sound returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ショットの音を扱うクラス
    /// </summary>
    public class PlayerIceShooterSound : IDisposable
    {
        private readonly CompositeDisposable disposables
            = new CompositeDisposable();

        private readonly List<string> shotSoundList
            = new List<string>();
        
        private readonly Dictionary<PlayerBuff, string> buffSoundDictionary
            = new Dictionary<PlayerBuff, string>();

        public PlayerIceShooterSound(IPlayerBuffCondition buffCondition)
        {
            buffCondition.OnAdded
                .Subscribe(buff =>
                {
                    string sound;
                    if (buffSoundDictionary.TryGetValue(buff, out sound))
                    {
                        Add(sound);
                    }
                })
                .AddTo(disposables);
            
            buffCondition.OnRemoved
                .Subscribe(buff =>
                {
                    string sound;
                    if (buffSoundDictionary.TryGetValue(buff, out sound))
                    {
                        Remove(sound);
                    }
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// ショット音を鳴らす。
        /// 最後に追加された音を優先して鳴らす。
        /// </summary>
        public void Play()
        {
            if (!shotSoundList.Any())
            {
                return;
            }
            
            MasterAudio.PlaySoundAndForget(shotSoundList.Last());
        }

        public void Add(string sound)
        {
            if (string.IsNullOrEmpty(sound))
            {
                return;
            }
            
            // Removing first keeps each sound in the list only once and moves a re-added sound to
            // the end. For example, after base, then power-up, then range-up, range-up plays, and
            // removing it brings power-up back.
            Remove(sound);
            
            shotSoundList.Add(sound);
        }

        public void Remove(string sound)
        {
            if (shotSoundList.Contains(sound))
            {
                shotSoundList.Remove(sound);
            }
        }

        public void Reserve(PlayerBuff buff, string shotSound)
        {
            // Dictionary.Add throws if the same buff is reserved twice. A buff added before its
            // Reserve call pushes no sound.
            buffSoundDictionary.Add(buff, shotSound);
        }

        public void Dispose()
        {
            // Disposing ends both buff subscriptions, so later buff changes no longer touch the
            // list.
            disposables.Dispose();
            shotSoundList.Clear();
            buffSoundDictionary.Clear();
        }
    }
}
