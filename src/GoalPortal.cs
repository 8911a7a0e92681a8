/*
 * Goal portal that charges while every alive player stands on it and reports entry to the goal
 * once the charge is ready during play. Each frame, Update decides whether charging runs and polls
 * the unlocker to show the lock-standby effects. The charger's ready stream is shared between the
 * goal notification and the portal condition.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ゴールでのポータル
    /// </summary>
    public class GoalPortal : Portal
    {
        [SerializeField] private GameObject bootEffects;
        [SerializeField] private GameObject lockStandbyEffects;
        
        [SerializeField] private PortalCharger portalCharger;
        
        [Inject] private IPortalEnterEventTrigger portalEvent;
        [Inject] private IPortalUnlocker portalUnlocker;
        
        private readonly ReactiveProperty<bool> isUnlockable=new (false);
        
        private PortalUnlockRequest unlockRequest;
        protected override void Start()
        {
            base.Start();
            
            unlockRequest = new PortalUnlockRequest(Address);
            
            // Runs after base.Start, so the goal duration is in place before the first charging
            // frame is counted.
            portalCharger.SetChargeReadyDuration(portalSettings.GoalReadyDuration);

            var isReady = portalCharger.IsReady
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Share();

            isReady
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(value => value == true)
                .Subscribe(_ => portalEvent.NotifyEnterGoalPortal(this));
            
            isReady
                .Subscribe(isReady => condition.SetIsReady(isReady));

            isUnlockable
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(value => lockStandbyEffects.SetActive(value));
        }

        private void Update()
        {
            var isOnPortal = false;
            // Charging is held off while the portal is not opened or the unlock direction is
            // running; otherwise, it runs only while all alive players are on the portal.
            if (condition.IsOpened && 
                !unlockDirector.IsPlaying)
            {
                isOnPortal = IsAllPlayerOnPortal();
            }
            
            portalCharger.SetIsOnCharging(isOnPortal);
            condition.SetIsRunning(isOnPortal);
            
            // Polled every frame; the DistinctUntilChanged in Start means the effect object is
            // toggled only when the answer changes.
            isUnlockable.Value= portalUnlocker.IsUnlockable(unlockRequest);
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
