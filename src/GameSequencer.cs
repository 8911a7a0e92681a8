/*
 * Drives the in-stage flow by switching the shared game state around asynchronous sequences.
 * Initialize starts the stage intro without awaiting it, then wires event streams to state
 * changes. Success, result, failure and game over set their states directly. Continue, warp
 * portals and clearing a boss area each run a sequence bracketed by Standby and Playing. Portal
 * and enemy-defeat triggers are only handled while the state is Playing, so a trigger during
 * another sequence is dropped. The state stream also turns dynamic resolution on only while
 * Playing.
 */
using System;
using Zenject;
using UnityEngine;
using UniRx;
using DG.Tweening;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームの流れとなるシーケンスを回す責務を持つ
    /// </summary>
    public class GameSequencer : IInitializable, IDisposable
    {
        [Inject] private IGameStateSetter gameState;

        [Inject] private IStageSuccessEventTrigger stageSuccessEvent;
        [Inject] private IStageFailedEvent stageFailedEvent;
        [Inject] private IStageContinueEventTrigger stageContinueEvent;

        [Inject] private IStageStartSequence stageStartSequence;
        [Inject] private IAreaWarpSequence areaWarpSequence;
        [Inject] private IStageContinueSequence continueSequence;
        [Inject] private IAreaOutroSequence areaOutroSequence;

        [Inject] private IPortalEnterEvent portalEvent;
        [Inject] private IPortalDataRepository portalDataRepository;

        [Inject] private IEnemyList enemyList;
        [Inject] private IDefeatEnemyEvent defeatEnemyEvent;
        [Inject] private ICurrentArea currentArea;
        [Inject] private ICurrentAreaObject currentAreaObj;
        [Inject] private IStageListData stageListData;
        [Inject] private IAreaSequenceEventTrigger areaSequenceEvent;

        [Inject] private ITutorialModel tutorialModel;
        [Inject] private IScreenService screenService;
        [Inject] private readonly IDynamicResolutionService dynamicResolutionService;

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public void Initialize()
        {
            // Forget runs the intro in the background, so the subscriptions below are in place
            // before it reaches Playing.
            StageStart().Forget();

            stageSuccessEvent.OnSuccessRecieved
                .Subscribe(_ => SetState(GameState.Success))
                .AddTo(disposables);

            stageSuccessEvent.OnResultRecieved
                .Subscribe(_ => SetState(GameState.Result));

            stageFailedEvent.OnFailedRecieved
                .Subscribe(_ => SetState(GameState.Failed))
                .AddTo(disposables);

            stageFailedEvent.OnGameOverRecieved
                .Subscribe(_ => SetState(GameState.GameOver))
                .AddTo(disposables);

            stageContinueEvent.OnRecieved
                .Subscribe(_ => Continue().Forget())
                .AddTo(disposables);

            // The Playing filter stops a second portal entry from starting another warp mid-warp,
            // since WarpPortal switches to Standby first.
            portalEvent.OnEnterWarpPortal
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Subscribe(portal =>
                {
                    // ワープ先のアドレスを探す
                    var portalData = portalDataRepository.GetData(portal.Address);

                    // A portal with no repository entry is ignored and play continues.
                    if (portalData == null)
                        return;

                    var from = portal.Address;
                    var to = portalData.WarpAddress;
                    // ワープ実行
                    WarpPortal(from, to).Forget();
                })
                .AddTo(disposables);

            // Only notifies; this handler does not change the state itself.
            portalEvent.OnEnterGoalPortal
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Subscribe(_ => stageSuccessEvent.NotifySuccess())
                .AddTo(disposables);


            // All three filters must pass: no enemies left, state Playing, and the current area
            // marked as a boss area.
            defeatEnemyEvent.OnTriggered
                // エネミーがすべて倒されたら
                .Where(_ => enemyList.EnemyCount.Value <= 0)
                // ゲームプレイ中に
                .Where(_ => gameState.Current.Value == GameState.Playing)
                // ボスエリアならば
                .Where(kill => currentAreaObj.Current.IsBossArea)
                // ボスエリアの終わりへ
                .Subscribe(kill => FinishBossArea().Forget())
                .AddTo(disposables);

            // ReactiveProperty emits its current value on subscribe, so dynamic resolution is set
            // for the starting state immediately.
            gameState.Current.Subscribe(state =>
            {
                switch (state)
                {
                    case GameState.Playing:
                        dynamicResolutionService.Enable();
                        break;
                    default:
                        dynamicResolutionService.Disable();
                        break;
                }
            }).AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
            enemyList = null;
        }

        private void SetState(GameState to)
        {
            gameState.SetState(to);
        }

        /// <summary>
        /// ステージスタートシーケンス
        /// </summary>
        private async UniTaskVoid StageStart()
        {
            // ゲームがスタート時は初期値(Standby)に設定しておきます
            SetState(GameState.Standby);

            // イベントシーン中に
            gameState.SetIsOnEventScene(true);

            // 1フレーム待つ (モデルが乗り切るのを待っています)
            await UniTask.DelayFrame(1);

            // The event-scene flag stays true for the whole intro and is cleared only after it
            // completes.
            await stageStartSequence.Execute();

            // イベントシーン終了
            gameState.SetIsOnEventScene(false);

            // プレイ開始
            SetState(GameState.Playing);
        }

        /// <summary>
        /// Standby for the length of the warp keeps further portal and enemy triggers from being
        /// handled.
        /// </summary>
        private async UniTaskVoid WarpPortal(PortalAddress from, PortalAddress to)
        {
            // シーケンス中はStandby状態に
            SetState(GameState.Standby);

            // ワープポータルからワープ先に移動する
            await areaWarpSequence.ExecuteWarpPortal(from, to);

            // ゲームへ復帰
            SetState(GameState.Playing);
        }

        /// <summary>
        /// Plays the area outro if one exists, otherwise hides loading and fades out. It then
        /// notifies that the outro finished, waits out any active tutorial, and either ends the
        /// stage or warps into the next area. With 3 areas, finishing area 3 notifies success and
        /// finishing area 2 warps to area 3. After notifying success, this method leaves the state
        /// at Standby.
        /// </summary>
        private async UniTaskVoid FinishBossArea()
        {
            // シーケンス中はStandby状態に
            SetState(GameState.Standby);

            // ボスエリアアウトロへ
            if (currentAreaObj.Current.EventScenes.HasOutro)
            {
                // アウトロシーンへ行くのでイベントシーンモードに
                gameState.SetIsOnEventScene(true);

                // ボスエリアのアウトロ演出へ
                await areaOutroSequence.Execute();

                // アウトロシーン完了
                gameState.SetIsOnEventScene(false);
            }
            else
            {
                // ボス決着シーケンスを流さない場合は画面を隠しておく
                screenService.Loading.Hide();
                // The fade is awaited before the outro-finished notification goes out.
                await screenService.Fade.FadeOutAsync();
            }

            // ボスエリアアウトロ後通知
            areaSequenceEvent.NotifyAreaOutroFinished();

            if (tutorialModel.IsOnTutorial)
            {
                // Checks every frame until the tutorial ends, so neither the warp nor the stage
                // success starts during it.
                await UniTask.WaitWhile(() => tutorialModel.IsOnTutorial);
            }

            // 次のエリアへ
            if (stageListData.GetAreaCount(currentArea.World, currentArea.Stage) <= currentArea.Area)
            {
                // ステージ完了
                stageSuccessEvent.NotifySuccess();
            }
            else
            {
                // ボスエリア撃破後のエリアワープイベント中であることを通知
                gameState.SetIsOnEventScene(true);

                // エリアワープ
                await areaWarpSequence.ExecuteWarpArea(
                    currentArea.World,
                    currentArea.Stage,
                    currentArea.Area + 1
                );

                // The flag is cleared before Playing is restored, in the same order as StageStart.
                gameState.SetIsOnEventScene(false);

                // ゲーム再開
                SetState(GameState.Playing);
            }
        }

        /// <summary>
        /// Continue
        /// </summary>
        private async UniTaskVoid Continue()
        {
            // Continueシーケンス中はStandby状態に
            SetState(GameState.Standby);

            // Standby is held for the whole continue sequence; Playing returns only once it
            // completes.
            await continueSequence.Execute();

            // ゲーム続行
            SetState(GameState.Playing);
        }
    }
}
