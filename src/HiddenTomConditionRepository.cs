/*
 * Keeps one found flag per world for the hidden Toms and mirrors it into save data. When save data
 * loads, the list is rebuilt with an unfound entry for each world from 1 to the last world. Loaded
 * entries are then copied onto matching worlds, and saved worlds outside that range are dropped.
 * Until a load happens the list is empty, so queries report nothing found and SetIsFind changes
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 隠しトムのデータを保持する
    /// </summary>
    public class HiddenTomConditionRepository : IHiddenTomConditionRepositorySetter, IHiddenTomConditionRepository, IInitializable, System.IDisposable
    {
        [Inject] private ISaveDataHolder saveDataHolder;
        [Inject] private ISaveLoadEvent saveLoadEvent;
        [Inject] private IStageListSettings stageListSettings;

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private List<HiddenTomCondition> conditions = new List<HiddenTomCondition>();

        public void SetIsFind(int world, bool value)
        {
            // Unknown worlds are ignored, and save data is left untouched.
            if (TryGetCondition(world, out var condition))
            {
                condition.SetIsFind(value);
                // The whole list is pushed to the save data holder after each change.
                ApplyConditionsToSaveData();
            }
        }

        public int GetTotalFindCound()
        {
            return conditions.Where(x => x.IsFind).Count();
        }

        public bool IsFind(int world)
        {
            if (!TryGetCondition(world, out var condition))
                return false;

            return condition.IsFind;
        }

        public bool IsFindAll()
        {
            // Checks worlds 1 through GetLastWorld; a last world below 1 leaves the loop empty and
            // returns true.
            for (int world = stageListSettings.GetLastWorld(), i = 1; i <= world; i++)
            {
                if (!IsFind(i))
                    return false;
            }

            return true;
        }

        public void Initialize()
        {
            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => Load(result.GameSave.HiddenTomConditions))
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        private void Load(IReadOnlyList<HiddenTomCondition> loadedConditionList)
        {
            InitConditions();

            foreach (var loadedCondition in loadedConditionList)
            {
                if (TryGetCondition(loadedCondition.World, out var condition))
                {
                    condition.SetIsFind(loadedCondition.IsFind);
                }
            }
        }

        /// <summary>
        /// ワールドからcondition情報を取得する
        /// </summary>
        /// <param name="world"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private bool TryGetCondition(int world, out HiddenTomCondition condition)
        {
            // If a world has duplicate entries, the first one wins.
            condition = conditions.Where(x => x.World == world).FirstOrDefault();

            return condition != null;
        }

        /// <summary>
        /// コンディションを初期化する
        /// </summary>
        private void InitConditions()
        {
            conditions.Clear();

            // Example: a last world of 3 creates entries for worlds 1, 2 and 3.
            for (int world = stageListSettings.GetLastWorld(), i = 1; i <= world; i++)
            {
                conditions.Add(new HiddenTomCondition(i, false));
            }
        }

        /// <summary>
        /// データの保存
        /// </summary>
        private void ApplyConditionsToSaveData()
        {
            saveDataHolder.GameSave.SetHiddenTomConditions(conditions);
        }
    }
}
