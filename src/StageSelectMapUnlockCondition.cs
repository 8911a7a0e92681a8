/*
 * Tracks, per world and stage, whether a stage select panel has been unlocked, and per world
 * whether its introduction was shown. The repository builds a fresh locked entry for every stage
 * in the stage list on initialize and again on each save-data load, then copies saved flags onto
 * matching entries. Before a game save it writes all current entries into the save data. Entries
 * are handed out by reference, so callers that set a flag change the repository's state directly.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Serializable record of one stage's unlock flag; a new one starts locked.
    /// </summary>
    [Serializable]
    public class StageSelectMapUnlockCondition
    {
        [SerializeField] private int world;
        [SerializeField] private int stage;
        [SerializeField] private bool isUnlocked;

        public int World => world;
        public int Stage => stage;
        public bool IsUnlocked => isUnlocked;

        /// <summary>
        /// The parameterless constructor defaults to world 1 stage 1, locked.
        /// </summary>
        public StageSelectMapUnlockCondition() => SetStage(1, 1);
        /// <summary>
        /// Copies world, stage and the unlock flag into a new object.
        /// </summary>
        public StageSelectMapUnlockCondition(StageSelectMapUnlockCondition src)
        {
            SetStage(src.World, src.Stage);
            SetIsUnlocked(src.IsUnlocked);
        }

        public StageSelectMapUnlockCondition(int world, int stage) => SetStage(world, stage);
        public void SetIsUnlocked(bool value) => isUnlocked = value;
        private void SetStage(int world, int stage)
        {
            this.world = world;
            this.stage = stage;
        }
    }

    public class StageSelectMapUnlockConditionRepository :
        IStageSelectMapUnlockConditionRepository,
        IInitializable,
        IDisposable
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Keyed by a readonly struct without equality overrides, so lookups use default value-type
        /// equality on World and Stage.
        /// </summary>
        private readonly Dictionary<StageNumber, StageSelectMapUnlockCondition>
            unlockConditions = new Dictionary<StageNumber, StageSelectMapUnlockCondition>();
        private readonly Dictionary<int, StageSelectMapIntroductionCondition>
            introductionConditions = new Dictionary<int, StageSelectMapIntroductionCondition>();

        [Inject] private ISaveLoadEvent saveLoadEvent;
        [Inject] private IStageListSettings stageListSettings;

        /// <summary>
        /// Returns the live entry, or null for a world and stage pair outside the stage list.
        /// </summary>
        public StageSelectMapUnlockCondition GetUnlockCondition(int world, int stage)
        {
            if (unlockConditions.TryGetValue(new StageNumber(world, stage), out var cond))
                return cond;
            return null;
        }

        /// <summary>
        /// False both for unknown worlds and for known worlds not yet introduced.
        /// </summary>
        public bool IsIntroductionDone(int world)
        {
            return introductionConditions.TryGetValue(world, out var cond) && cond.IsDone;
        }

        /// <summary>
        /// Does nothing for a world with no entry.
        /// </summary>
        public void SetIsIntroductionDone(int world, bool value)
        {
            if (introductionConditions.TryGetValue(world, out var cond))
            {
                cond.SetIsDone(value);
            }
        }

        /// <summary>
        /// Defaults are built first so lookups work before any save is loaded. Each load rebuilds
        /// them and then overlays saved values, so stages missing from the save end up locked.
        /// </summary>
        public void Initialize()
        {
            InitConditions();
            saveLoadEvent.OnSavedataLoaded.Subscribe(result =>
            {
                InitConditions();
                LoadUnlockCondition(result.GameSave.StageSelectMapUnlockConditions);
                LoadIntroductionCondition(result.GameSave.StageSelectMapIntroductionConditions);
            }).AddTo(disposables);
            saveLoadEvent.OnBeforeSaveGameData.Subscribe(gameSaveData =>
            {
                Save(gameSaveData);
            }).AddTo(disposables);
        }

        /// <summary>
        /// Ends both save and load subscriptions.
        /// </summary>
        public void Dispose()
        {
            disposables.Dispose();
        }

        private void Save(GameSaveData gameSaveData)
        {
            gameSaveData.SetStageSelectMapUnlockConditions(unlockConditions.Values);
            gameSaveData.SetStageSelectMapIntroductionConditions(introductionConditions.Values);
        }

        /// <summary>
        /// Worlds and stages count from 1; two worlds with 3 and 5 stages give 8 unlock entries and
        /// 2 introduction entries. Clearing first keeps Add from throwing on repeated keys when
        /// this runs again after a load.
        /// </summary>
        private void InitConditions()
        {
            unlockConditions.Clear();
            introductionConditions.Clear();
            int lastWorld = stageListSettings.GetLastWorld();
            for (int world = 1; world <= lastWorld; ++world)
            {
                int lastStage = stageListSettings.GetLastStage(world);
                for (int stage = 1; stage <= lastStage; ++stage)
                {
                    var number = new StageNumber(world, stage);
                    var condition = new StageSelectMapUnlockCondition(world, stage);
                    unlockConditions.Add(number, condition);
                }
                introductionConditions.Add(world, new StageSelectMapIntroductionCondition(world));
            }
        }

        /// <summary>
        /// Saved entries whose world and stage are not in the stage list are skipped; if the save
        /// repeats a pair, the last one wins.
        /// </summary>
        private void LoadUnlockCondition(IReadOnlyList<StageSelectMapUnlockCondition> loadedConditionList)
        {
            foreach (var loadedCondition in loadedConditionList)
            {
                var number = new StageNumber(loadedCondition.World, loadedCondition.Stage);
                if (unlockConditions.TryGetValue(number, out var condition))
                    condition.SetIsUnlocked(loadedCondition.IsUnlocked);
            }
        }

        private void LoadIntroductionCondition(IReadOnlyList<StageSelectMapIntroductionCondition> loadedConditionList)
        {
            foreach (var loadedCondition in loadedConditionList)
            {
                if (introductionConditions.TryGetValue(loadedCondition.World, out var condition))
                    condition.SetIsDone(loadedCondition.IsDone);
            }
        }

        /// <summary>
        /// Value key pairing a world number with a stage number.
        /// </summary>
        public readonly struct StageNumber
        {
            public int World { get; }
            public int Stage { get; }

            public StageNumber(int world, int stage)
            {
                World = world;
                Stage = stage;
            }
        }
    }
}
