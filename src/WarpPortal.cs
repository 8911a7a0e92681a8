/*
 * Warp portal that charges while every alive player stands on it during play, outside the tutorial
 * and outside the unlock direction. The charger's readiness is copied into the portal condition,
 * and TryWarp raises the warp event only when that condition is ready.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ワープポータル
    /// </summary>
    public class WarpPortal : Portal
    {
        [SerializeField] private GameObject bootEffects;
        [SerializeField] private PortalCharger portalCharger;
        
        [Inject] private IPortalEnterEventTrigger portalEvent;
        [Inject] private ITutorialModel tutorialModel;
        
        /// <summary>
        /// Reads the condition's ready flag, which the subscription in Start keeps equal to the
        /// charger's readiness.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> CanWarp => condition.IsReady;

        public bool TryWarp()
        {
            // Returns false and raises nothing if the portal is not ready.
            if (CanWarp.Value)
            {
                portalEvent.NotifyEnterWarpPortal(this);
                return true;
            }
            return false;
        }

        protected override void Start()
        {
            base.Start();
            
            portalCharger.IsReady
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(isReady => condition.SetIsReady(isReady));

            
            // Set after base.Start, before the first Update can accumulate charge time.
            portalCharger.SetChargeReadyDuration(portalSettings.WarpReadyDuration);
        }

        private void Update()
        {
            var isOnPortal = false;
            // Unlike the goal portal, charging itself is blocked outside the Playing state and
            // during the tutorial.
            if (condition.IsOpened && 
                gameState.Current.Value == GameState.Playing &&
                !tutorialModel.IsOnTutorial &&
                !unlockDirector.IsPlaying)
            {
                isOnPortal = IsAllPlayerOnPortal();
            }

            portalCharger.SetIsOnCharging(isOnPortal);
            condition.SetIsRunning(isOnPortal);
        }

        protected override void Boot()
        {
            base.Boot();
            
            bootEffects.SetActive(true);
        }
        
        protected override void Sleep()
        {
            base.Sleep();
            
            bootEffects.SetActive(false);
        }
    }
}
