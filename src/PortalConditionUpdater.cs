/*
 * Turns area, mission and portal events into changes of portal condition. Initialize must run
 * first: it reads the current stage's portal data once and makes five subscriptions, all held in
 * one CompositeDisposable that Dispose tears down. When an area starts, that area's portals get
 * their start-up unlock and boot flags. Mission starts and finishes become sleep and boot
 * notifications on the portal boot event. Those notifications, from here or any other sender, are
 * what finally set or clear IsBooted.
 */
using System;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class PortalConditionUpdater : IInitializable, IDisposable
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        [Inject] private ICurrentArea currentArea;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IPortalDataRepository dataRepository;
        [Inject] private IPortalConditionRepository portalConditionRepository;
        [Inject] private IPortalBootEventTrigger portalLockEvent;
        [Inject] private IMissionConditionGetter missionConditionGetter;
        [Inject] private IMissionEvent missionEvent;


        private PortalData[] stagePortalDatas;


        public void Initialize()
        {
            // The array is read only here, so it holds the portals of the world and stage current
            // at initialization.
            stagePortalDatas = dataRepository.GetDatas();

            // Flags are only ever set to true here; a portal whose data says false keeps whatever
            // state it already had.
            areaSequenceEvent.OnAreaStarted.Subscribe(_ =>
            {
                int nowArea = currentArea.Area;
                PortalData[] onStageStartReadyPortals = stagePortalDatas
                    .Where(x => x.Address.Area == nowArea)
                    .ToArray();

                foreach (PortalData portalData in onStageStartReadyPortals)
                {
                    if (portalData.IsUnlockedOnStart)
                    {
                        portalConditionRepository.GetCondition(portalData.Address).SetIsUnlocked(true);
                    }

                    if (portalData.IsBootedFromTheBeginning)
                    {
                        portalConditionRepository.GetCondition(portalData.Address).SetIsBooted(true);
                    }
                }
            }).AddTo(disposables);

            // A started mission puts to sleep every stage portal that lists it as a sleep trigger,
            // in any area, not just the current one.
            missionEvent.OnStarted.Subscribe(mission =>
            {
                string missionID = mission.ID;

                foreach (PortalData portalData in stagePortalDatas)
                {
                    if (portalData.SleepTriggerMissionsOnStarted.Contains(missionID))
                    {
                        portalLockEvent.NotifySleep(portalData.Address);
                    }
                }
            }).AddTo(disposables);

            missionEvent.OnFinished.Subscribe(mission =>
            {
                string missionID = mission.ID;

                if (missionConditionGetter.GetCondition(missionID).IsSucceed.Value)
                {
                    foreach (PortalData portalData in stagePortalDatas)
                    {
                        // A portal boots on success only when this mission is in its success
                        // trigger list and IsAllSucceed accepts that whole list.
                        if (portalData.BootTriggerMissionsOnSucceeded.Contains(missionID)
                            && missionConditionGetter.IsAllSucceed(portalData.BootTriggerMissionsOnSucceeded))
                        {
                            portalLockEvent.NotifyBoot(portalData.Address);
                        }
                    }
                }
                else
                {
                    // On failure, a single matching mission in the failure list is enough to boot
                    // the portal.
                    foreach (PortalData portalData in stagePortalDatas)
                    {
                        if (portalData.BootTriggerMissionsOnFailed.Contains(missionID))
                        {
                            portalLockEvent.NotifyBoot(portalData.Address);
                        }
                    }
                }
            }).AddTo(disposables);

            // Boot and sleep requests from any sender land here, so IsBooted changes in one place.
            portalLockEvent.OnBootTriggered.Subscribe(address =>
            {
                portalConditionRepository.GetCondition(address).SetIsBooted(true);
            }).AddTo(disposables);

            portalLockEvent.OnSleepTriggered.Subscribe(address =>
            {
                portalConditionRepository.GetCondition(address).SetIsBooted(false);
            }).AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
