/*
 * Advances progress by one step after a save has finished loading, if the stage currently recorded
 * as progress has a succeeded condition. Passing a world's last stage moves to stage 1 of the next
 * world. At the last stage of the last world the progress stays put. Whenever a world's last stage
 * is passed, achievement activities are refreshed through IAchievementService.
 */
using System;
using Zenject;
using UnityEngine;
using UniRx;
using DG.Tweening;
using Steamworks;

namespace Gardador.SBW
{
    public class GameProgressUpdater : IGameProgressUpdater, IInitializable, IDisposable
    {
        [Inject] private ISaveLoadEvent saveLoadEvent;
        [Inject] private IGameProgressSetter progressSetter;
        [Inject] private IStageListSettings stageListSettings;
        [Inject] private IStageConditionRepository stageConditionRepository;
        [Inject] private IAchievementService achievementService;

        // プログレスの変更時初回、離脱時に破棄
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public void Initialize()
        {
            saveLoadEvent.OnAfterSavedataLoaded
                .Subscribe(_ => Update())
                .AddTo(disposables);
        }

        /// <summary>
        /// One call moves at most one stage, even if later stages are also succeeded.
        /// </summary>
        public void Update()
        {
            var world = progressSetter.Progress.World;
            var stage = progressSetter.Progress.Stage;

            // 今のワールド・ステージにまだＡＤＤプログレス出来る要素があるかチェック
            if (stageConditionRepository.GetCondition(world, stage).IsSucceeded)
            {
                AddProgress(world, stage);
            }
        }

        private void AddProgress(int world, int stage)
        {
            // 次のステージに進む必要があるか確認
            if (stageListSettings.IsLastStage(world, stage))
            {
                if (!stageListSettings.IsLastWorld(world))
                {
                    // Example: passing the last stage of world 1, when world 1 is not the last
                    // world, moves progress to (2, 1).
                    progressSetter.SetProgress(world + 1, 1);

                    RefreshActivitiesAtAddProgress(world, world + 1);
                }
                else
                {
                    // Progress is not changed here; only the activity refresh runs.
                    RefreshActivitiesAtAddProgress(world, world);
                }
            }
            else
            {
                // Mid-world case: (1, 2) becomes (1, 3).
                progressSetter.SetProgress(world, stage + 1);
            }
        }

        public void Dispose()
        {
            disposables.Dispose();
        }


        /// <summary>
        /// プログレス進行時に実績・アクティビティのリフレッシュを行う
        /// </summary>
        /// <param name="currentWorld"></param>
        /// <param name="nextWorld"></param>
        private void RefreshActivitiesAtAddProgress(int currentWorld, int nextWorld)
        {
            // 今のワールドが最終ワールドなら最初からすべてリフレッシュ
            if (currentWorld == nextWorld)
            {
                // Equal worlds mean the final world was completed, so the second argument is
                // ActivityID.None; the third is the world number minus one, so world 4 gives 3.
                achievementService.RefreshActivities(0, ActivityID.None, (ActivityID)(currentWorld - 1), false);
                return;
            }

            // それ以外なら進んだワールド地点から
            achievementService.RefreshActivities(0, (ActivityID)(nextWorld - 1), (ActivityID)(currentWorld - 1), false);
        }
    }
}
