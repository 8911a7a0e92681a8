/*
 * Picks the newest intact autosave and starts the game from it, or goes straight to the start
 * scene when none exists. Start waits for injection, then AutoSaveDataLoad subscribes to three
 * save-load events before calling LoadSummaries. The per-summary handler builds up the choice in
 * local variables, and the all-summaries handler reads them. Loading a save reaches the start
 * scene through the loaded event.
 */
using System.Collections;
using Cysharp.Threading.Tasks.Linq;
using UnityEngine;
using UniRx;
using Zenject;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// ブートシーン
    /// </summary>
    public class BootScene : MonoBehaviour
    {
        [SerializeField] private AssetReferenceScene startScene;
        [SerializeField] private AssetReferenceScene editorStartScene;

        [Inject] private ISaveLoadEventSetter saveLoadEvent;
        [Inject] private IWorldMasterData worldMasterData;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        
        /// <summary>
        /// Injection may not have run when Start first executes, so this coroutine checks each
        /// frame until the dependency is set.
        /// </summary>
        private IEnumerator Start()
        {
            while (saveLoadEvent == null)
            {
                yield return null;
            }
            
            AutoSaveDataLoad();
        }
        
        /// <summary>
        /// オートセーブデータのロード
        /// </summary>
        private void AutoSaveDataLoad()
        {
            var saveDataExist = false;
            int fileNumber = 0;
            // dateTime starts at 0, so a summary stamped 0 or earlier marks save data as existing
            // but leaves fileNumber at 0.
            long dateTime = 0;
            
            saveLoadEvent.Initialize();
            // オートセーブデータのサマリが読み込まれた時のイベント登録
            saveLoadEvent.OnSummaryLoaded.TakeUntilDestroy(this).Subscribe(summaryLoadResult =>
            {
                // オートセーブデータを自動選択する
                if (summaryLoadResult.Exists && !summaryLoadResult.Broken)// 残っているデータが壊れてなければ
                {
                    saveDataExist = true;
                    // The strict comparison keeps the first of equal timestamps. Example:
                    // summaries stamped 100 and then 250 select the second slot, and a later slot
                    // also stamped 250 does not replace it.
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
                    NextScene();
                }
            });
            
            // ロードされた時
            saveLoadEvent.OnSavedataLoaded.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // NextScene runs both after a save has loaded and on a first run, so both paths
                // lead to the same start scene.
                NextScene();
            });
            // セーブデータのサマリのロード開始
            saveLoadEvent.LoadSummaries();
        }
        
        /// <summary>
        /// シーン遷移
        /// </summary>
        private void NextScene()
        {
            // Loads startScene as the only scene, activating it on load with priority 100.
            // TakeUntilDestroy ends the subscriptions above when this object goes away with the
            // old scene.
            startScene.LoadSceneAsync(LoadSceneMode.Single, true, 100);
        }
    }
}
