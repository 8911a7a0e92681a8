/*
 * Keeps a StageCondition for every stage that the stage list settings define, keyed by world and
 * stage, and ties the table to the save system. Initialize builds the table and subscribes to load
 * and save events. A load rebuilds the table from the settings and then copies saved values into
 * matching entries, and a save hands the current entries to the save data. Until Initialize runs,
 * GetCondition returns null for every stage.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 各ステージの連続クリアに使用する情報を管理する
    /// </summary>
    public class StageConditionRepository : IStageConditionRepository, IInitializable, IDisposable
    {
        /// <summary>
        /// Value key for the table; two keys with the same world and stage compare equal through
        /// the struct's default field equality.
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

        readonly CompositeDisposable disposables = new ();

        readonly Dictionary<StageNumber, StageCondition> conditions = new ();

        [Inject] ISaveLoadEvent saveLoadEvent;
        [Inject] IStageListSettings stageListSettings;

        /// <returns>ステージの情報</returns>
        public StageCondition GetCondition(int world, int stage)
        {
            // Returns null for stages outside the settings, so callers must check the result.
            if (!conditions.TryGetValue(new StageNumber(world, stage), out var condition))
            {
                return null;
            }

            return condition;
        }

        public void Initialize()
        {
            InitConditions();
            
            // Both subscriptions are kept in disposables and end in Dispose.
            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => Load(result.GameSave.StageConditions))
                .AddTo(disposables);

            saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData => Save(gameSaveData))
                .AddTo(disposables);
        }

        void Save(GameSaveData gameSaveData)
        {
            gameSaveData.SetStageConditions(conditions.Values);
        }

        void Load(IReadOnlyList<StageCondition> loadedConditionList)
        {
            // Reset first so nothing from an earlier session survives; stages missing from the
            // save keep fresh defaults.
            InitConditions();
            
            foreach (var loadedCondition in loadedConditionList)
            {
                var key = new StageNumber(loadedCondition.World, loadedCondition.Stage);
                // Saved entries for stages that are no longer in the settings are dropped.
                if (!conditions.TryGetValue(key, out var condition))
                {
                    continue;
                }
                
                condition.SetClearCount(loadedCondition.ClearCount);
                condition.SetHighScore(loadedCondition.HighScore);
                condition.SetIsSucceededWithWinda(loadedCondition.IsSucceededWithWinda);
            }
        }
        
        void InitConditions()
        {
            conditions.Clear();

            var lastWorld = stageListSettings.GetLastWorld();
            // Worlds and stages are numbered from 1; e.g. last world 2 with last stages 3 and 4
            // gives keys 1-1 to 1-3 and 2-1 to 2-4, seven entries in all.
            for (int world = 1; world <= lastWorld; world++)
            {
                var lastStage = stageListSettings.GetLastStage(world);
                for (int stage = 1; stage <= lastStage; stage++)
                {
                    var key = new StageNumber(world, stage);
                    var conditon = new StageCondition(world, stage);
                    conditions.Add(key, conditon);
                }
            }
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
