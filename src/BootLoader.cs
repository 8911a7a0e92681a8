/*
 * Runs at startup: shows the loading screen, requests the save-file summaries, then either loads
 * the newest intact save or sets the locale for a new game, and finally loads the base scene and
 * moves to the splash scene. Start waits for the injected services to appear. AutoSaveDataLoad
 * then hooks three save-load events: one tracks the newest summary, one picks load or new game,
 * and one continues after a save has loaded. Each path ends in NextScene, and the subscriptions
 * end when this object is destroyed.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using UniRx;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
    /// <summary>
    /// アプリケーション起動時に必要なデータのロードを行う
    /// </summary>
    public class BootLoader : MonoBehaviour
    {
        [SerializeField]
        private AssetReferenceScene gameBaseSceneReference;

        [SerializeField]
        private RegionData regionData;

        [SerializeField]
        private TitleLoader titleLoader;

        [Inject]
        private readonly ISaveLoadEventSetter saveLoadEvent;

        [Inject]
        private ISaveDataHolder saveDataHolder;

        [Inject]
        private readonly IGameFlowService gameFlowService;

        [Inject]
        private readonly IScreenService screenService;

        [Inject]
        private readonly ISelectedStageModel selectedStageModel;

        [Inject]
        private IAchievementService achievementService;

        [Inject]
        private IStageListSettings stageListSettings;

        /// <summary>
        /// Runs as a coroutine so it can poll each frame until injection has filled screenService
        /// and saveLoadEvent.
        /// </summary>
        private IEnumerator Start()
        {
            // ロード高速化を有効にする
            LoadingFaster.Enable();

            // タイトルシーンでロード画面を表示させておく
            yield return new WaitUntil(() => screenService != null);
            screenService.Loading.Show();

            yield return new WaitUntil(() => saveLoadEvent != null);

            AutoSaveDataLoad();
        }

        private void AutoSaveDataLoad()
        {
            // Shared with the lambdas below: saveDataExist records whether any usable summary
            // arrived, and fileNumber and dateTime hold the newest one seen so far.
            bool saveDataExist = false;
            int fileNumber = 0;
            long dateTime = 0;

            // Summaries are requested before the handlers below subscribe, so their results are
            // caught only if the events are raised after this method returns.
            saveLoadEvent.Initialize();
            saveLoadEvent.LoadSummaries();

            saveLoadEvent.OnSummaryLoaded.TakeUntilDestroy(this).Subscribe(summaryLoadResult =>
            {
                // Missing or broken files are skipped, and a summary replaces the pick only if its
                // DateTime is strictly larger. For example, files 0 (time 100), 1 (time 300) and 2
                // (time 300) leave file 1 chosen.
                if (summaryLoadResult.Exists && !summaryLoadResult.Broken)
                {
                    saveDataExist = true;
                    if (summaryLoadResult.Summary.DateTime > dateTime)
                    {
                        fileNumber = summaryLoadResult.FileNo;
                        dateTime = summaryLoadResult.Summary.DateTime;
                    }
                }
            });

            saveLoadEvent.OnAllSummariesLoaded.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // With a usable save, the chosen file is loaded and OnSavedataLoaded continues the
                // flow. Without one, the locale is set and the flow goes straight to NextScene.
                if (saveDataExist)
                {
                    saveLoadEvent.SetSaveFileNumber(fileNumber);
                    saveLoadEvent.Load();
                }
                else
                {
                    // ローカルの言語コードに従ってセーブデータの言語コードを初期化
                    var availableLocales = UnityEngine.Localization.Settings.LocalizationSettings.Instance.GetAvailableLocales();

                    // The code comes from the locale the localization settings already have
                    // selected; it is matched against the available locales and the match becomes
                    // the selected locale.
                    var localeCode = QueryPlatformLocaleCode();
                    var targetLocale = availableLocales.GetLocale(localeCode);
                    UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = targetLocale;

                    RefreshActivitiesAtNewGame();
                    NextScene();
                }
            });

            saveLoadEvent.OnSavedataLoaded.TakeUntilDestroy(this).Subscribe(_ =>
            {
                RefreshActivitiesAtLoadedData();
                NextScene();
            });
        }

        /// <summary>
        /// As async void, the caller does not wait for this, and an exception here is not returned
        /// to any caller. It waits for gameFlowService, sets the loading screen's world, loads and
        /// registers the base scene, waits for audio loading, then transitions.
        /// </summary>
        private async void NextScene()
        {
            // ゲームフローサービスの初期化を待つ
            await UniTask.WaitUntil(() => gameFlowService != null);

            // ロード画面設定
            var stage = selectedStageModel.CalculateStageAtSaveData();
            // Item1 of the stage computed from the save data is the world shown on the loading
            // screen.
            screenService.Loading.ScreenSetter.SetWorld(stage.Item1);

            // ゲームベースシーン読み込み
            string gameBaseSceneKey = (string)gameBaseSceneReference.RuntimeKey;
            // Single mode unloads every scene open at this point, so the base scene is left as the
            // only one.
            var gameBaseScene = await gameFlowService.LoadSceneAsync<IGameBaseScene>(gameBaseSceneKey, LoadSceneMode.Single);
            gameFlowService.RegistGameBaseScene(gameBaseScene);

            // セーブデータにおけるゲーム設定を反映
            await UniTask.WaitUntil(() => MasterAudioLoader.IsLoadCompleted());

            // シーン遷移
            string titleSceneKey = (string)regionData.LogoSplashScene.RuntimeKey;
            // Uses the default Normal fade and loads the splash scene as the first, Single-mode
            // scene of the transition.
            await gameFlowService.TransitionAsync<IGameFlowScene>(titleSceneKey);
        }

        /// <summary>
        /// 新規開始時の起動アクティビティを更新
        /// </summary>
        private void RefreshActivitiesAtNewGame()
        {
        }

        /// <summary>
        /// ロード完了後の起動アクティビティを更新
        /// </summary>
        private void RefreshActivitiesAtLoadedData()
        {
        }

        /// <summary>
        /// OSの端末の言語コードを取得
        /// </summary>
        private string QueryPlatformLocaleCode()
        {
            // If no locale is selected, locale is null and reading Identifier throws.
            var locale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale;
            return locale.Identifier.Code;
        }
    }
}
