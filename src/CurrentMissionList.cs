/*
 * Tracks stage-type missions once they start and answers which area-type missions belong to the
 * current area. Initialize subscribes to the mission start stream and appends each started stage
 * mission to a list that is exposed read-only. The subscription is kept in a disposable bag that
 * Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 今挑戦中のミッションを管理する
    /// </summary>
    public class CurrentMissionList : IInitializable, IDisposable, ICurrentMissionList
    {
        public IReadOnlyList<MissionData> UnlockedContinuousMissions => unlockedContinuousMissions.AsReadOnly();

        [Inject] private IMissionEvent missionEvent;

        [Inject] private MissionDataRepository missionDataRepository;

        private readonly CompositeDisposable disposables = new();

        private readonly List<MissionData> unlockedContinuousMissions = new();

        public void Initialize()
        {
            // The Contains check stops a stage mission that starts again from being listed twice.
            missionEvent.OnStarted
                .Where(mission => mission.Type == MissionType.StageMission)
                .Where(mission => !unlockedContinuousMissions.Contains(mission))
                .Subscribe(mission => unlockedContinuousMissions.Add(mission))
                .AddTo(disposables);
        }

        /// <summary>
        /// 連続ミッションを除いた、エリアが始まるまで有効な全ミッション
        /// </summary>
        public IEnumerable<MissionData> GetCurrentAreaMissions()
        {
            // Narrows the repository's current-area missions to area-type ones, so stage missions
            // are left out.
            return missionDataRepository.GetAreaMissions().Where(x => x.Type == MissionType.AreaMission);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
