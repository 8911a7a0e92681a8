/*
 * Holds the sushi coin count as a reactive value that others can observe, and syncs it with the
 * save data through the load and save events. Every change, loaded values included, goes through
 * Set, which clamps the count to 0..99999999.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// お寿司コインの管理クラス
    /// </summary>
    public class SushiCoinHolder : ISushiCoinSetter, ISushiCoinHolder, IInitializable, IDisposable
    {
        readonly CompositeDisposable disposables = new ();

        /// <summary>
        /// コイン所持数
        /// </summary>
        readonly ReactiveProperty<int> count = new(0);

        [Inject] ISaveLoadEvent saveLoadEvent;

        /// <summary>
        /// コイン所持数
        /// </summary>
        public IReadOnlyReactiveProperty<int> Count => count;

        public void Initialize()
        {
            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => Load(result.GameSave.SushiCoinCount))
                .AddTo(disposables);

            saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData => Save(gameSaveData))
                .AddTo(disposables);
        }
        
        public void Add(int value)
        {
            Set(count.Value + value);
        }

        public void Consume(int value)
        {
            // Overspending floors at zero: 50 coins minus 80 gives -30, which is stored as 0.
            Set(count.Value - value);
        }
        
        public void Set(int value)
        {
            // Values above the cap are clamped too, so 99999998 plus 5 stores 99999999.
            // ReactiveProperty notifies observers only when the stored value actually changes.
            count.Value = Mathf.Clamp(value, 0, 99999999);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        void Load(int sushiCointCount)
        {
            // Loaded counts are clamped the same way as in-game changes.
            Set(sushiCointCount);
        }
        
        void Save(GameSaveData gameSaveData)
        {
            gameSaveData.SetSushiCoin(count.Value);
        }
    }
}
