/*
 * Relays show, hide and world selection requests to whoever subscribes, and hands out the injected
 * world master data. Show and Hide emit only whether to animate, while the world ID is kept as a
 * reactive value.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class WorldSymbollModel : IWorldSymbollModelSetter, IWorldSymbollModel
    {
        [Inject] private IWorldMasterData worldMasterData;

        private readonly Subject<bool> onShow = new Subject<bool>();
        private readonly Subject<bool> onHide = new Subject<bool>();
        /// <summary>
        /// Starts at 0. As a ReactiveProperty, it gives its current value to each new subscriber
        /// and, by default, emits only when the value changes.
        /// </summary>
        private readonly ReactiveProperty<int> worldID = new ReactiveProperty<int>();
        public IObservable<bool> OnShow => onShow;
        public IObservable<bool> OnHide => onHide;
        public IReadOnlyReactiveProperty<int> WorldID => worldID;
        public IWorldMasterData WorldMasterData => worldMasterData;

        public void Show(bool isPlayAnimation = true)
        {
            onShow.OnNext(isPlayAnimation);
        }

        public void Hide(bool isPlayAnimation = true)
        {
            onHide.OnNext(isPlayAnimation);
        }

        public void SetWorldID(int id)
        {
            worldID.Value = id;
        }
    }
}
