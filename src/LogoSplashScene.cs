/*
 * Runs the boot sequence of warning screens and splash logos, then picks an autosave and moves on.
 * Start awaits localization, shows the copy warning and the autosave warning one after the other,
 * awaits each splash screen in array order, then calls AutoSaveDataLoad. That method selects the
 * newest existing, unbroken save from the summary events. It either loads that save, which leads
 * to the title through titleLoader, or, with no save, moves the game flow to the first difficulty
 * scene.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class LogoSplashScene : MonoBehaviour
    {
        [SerializeField] private TitleLoader  titleLoader;
        [SerializeField] private AssetReferenceScene  firstDifficultySceneReference;
        /// <summary>
        /// 警告画面
        /// </summary>
        [SerializeField] private GameObject copyWarning;
        [SerializeField] private GameObject autoSaveWarning;

        /// <summary>
        /// Shown in array order, each awaited before the next one starts.
        /// </summary>
        [SerializeField] private SplashScreen[] splashScreens;
        /// <summary>
        /// フェード中にかかる時間（秒）
        /// </summary>
        [SerializeField] private float fadeDuration = 0.5f;
        /// <summary>
        /// 警告文を表示している時間（秒）
        /// </summary>
        [SerializeField] private float showTime = 3f;

        [Inject] private ISaveLoadEventSetter saveLoadEvent;
        [Inject]
        private readonly IGameFlowService gameFlowService;
        [Inject] private IScreenService    screenService;

        private readonly CompositeDisposable disposables = new CompositeDisposable();
        
        private async void Start()
        {
            // ローカライズの初期化を待機
            await LocalizationSettings.InitializationOperation.Task;

            await ShowWarningScreen(copyWarning);
            await ShowWarningScreen(autoSaveWarning);

            // スプラッシュロゴの表示
            foreach (var splashScreen in splashScreens)
            {
                await splashScreen.ShowAsync();
            }
            
            // オートセーブデータのロード
            AutoSaveDataLoad();
        }

        private void OnDestroy()
        {
            disposables?.Clear();
        }

        /// <summary>
        /// 警告画面を表示
        /// 表示後はフェード出来る
        /// </summary>
        private async UniTask ShowWarningScreen(GameObject gameObject)
        {
            // オブジェクトを有効化
            gameObject.SetActive(true);

            // フェードイン
            await screenService.Fade.FadeInAsync(fadeDuration, Ease.Linear);

            // The screen closes at whichever comes first: showTime seconds or any button press.
            // Example: with fadeDuration 0.5 and showTime 3, a warning lasts up to 4 seconds
            // without input.
            var waitTimeTask = UniTask.Delay(System.TimeSpan.FromSeconds(showTime));
            var anyButtonPressedTask = InputSystem.onAnyButtonPress.ToUniTask(useFirstValue: true);
            await UniTask.WhenAny(waitTimeTask, anyButtonPressedTask);

            // フェードアウト
            await screenService.Fade.FadeOutAsync(fadeDuration, Ease.Linear);

            // The parameter named gameObject hides the inherited property, so this call and the
            // activation above act on the passed screen, not on this object.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// オートセーブデータのロード
        /// </summary>
        private void AutoSaveDataLoad()
        {
            var saveDataExist = false;
            int fileNumber = 0;
            long dateTime = 0;
            
            // オートセーブデータのサマリが読み込まれた時のイベント登録
            saveLoadEvent.OnSummaryLoaded.TakeUntilDestroy(this).Subscribe(summaryLoadResult =>
            {
                // オートセーブデータを自動選択する
                if (summaryLoadResult.Exists && !summaryLoadResult.Broken)// 残っているデータが壊れてなければ
                {
                    saveDataExist = true;
                    // The strict comparison keeps the earliest-seen of equal timestamps. A summary
                    // stamped 0 or earlier sets saveDataExist but leaves fileNumber at 0.
                    if (summaryLoadResult.Summary.DateTime > dateTime)
                    {
                        fileNumber = summaryLoadResult.FileNo;
                        dateTime = summaryLoadResult.Summary.DateTime;
                    }
                }
            });

            // オートセーブデータのサマリの読み込がすべて終わった時(読み込みはスロット3)
            saveLoadEvent.OnAllSummariesLoaded.TakeUntilDestroy(this).Subscribe(_ =>
            {
                if (saveDataExist)
                {
                    // ロードするセーブデータのスロットを選択
                    saveLoadEvent.SetSaveFileNumber(fileNumber);
                    // 読み込んで即ゲーム開始
                    saveLoadEvent.Load();
                }
                else
                {
                    // 初回プレイ時なのでそのままゲーム開始
                    NextScene(saveDataExist);
                }
            });
            
            // ロードされた時
            saveLoadEvent.OnSavedataLoaded.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // Reached only through Load, so this always takes the title path.
                NextScene(true);
            });
            // セーブデータのサマリのロード開始
            saveLoadEvent.LoadSummaries();
        }
        
        /// <summary>
        /// シーン遷移
        /// </summary>
        private async void NextScene(bool saveDataExist)
        {
            // True after a save has loaded; false only when no usable save exists.
            if (saveDataExist)
            {
                // 初回シーンの設定
                await titleLoader.LoadAync();
            }
            else
            {
                // 初回プレイ時に表示するシーン
                string name = (string)firstDifficultySceneReference.RuntimeKey;
                // The Addressables runtime key is cast to string and used as the scene name for
                // the transition. A key that is not a string makes the cast throw.
                await gameFlowService.TransitionAsync<IGameFlowScene>(name);
            }
        }
    }

}
