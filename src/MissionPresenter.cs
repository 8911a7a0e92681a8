/*
 * Drives the mission HUD page by turning mission model events into mission nodes on pageView and
 * by showing started and succeeded pop-ups in a separate page container. Initialize starts
 * SetupAsync, which wires every subscription. After a bounded wait for the tutorial, an Update
 * loop drains the model's show queue into nodes and notification entries, and a LateUpdate loop
 * pushes one notification at a time. Per-node subscriptions live in each node's Disposables, while
 * the two delayed reveal and removal streams share allMissionNodeDisposables. subPageContainer is
 * assigned at the start of SetupAsync, and WillPopExit, IsShowingNotification and OnDestroy all
 * read it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Cysharp.Threading.Tasks;
using Zenject;
using UnityScreenNavigator.Runtime.Core.Page;
using DG.Tweening;

namespace Gardador.SBW
{
    public class MissionPresenter : BasePagePresenter
    {
        [SerializeField]
        private MissionPageView pageView = default;

        [Inject]
        private IMissionModelSetter missionModel = default;
        [Inject]
        private IMissionNotificationModelSetter notificationModel = default;
        [Inject]
        private IInGameOptionModel optionModel = default;

        /// <summary>
        /// This is the upper bound, in seconds, on waiting for the tutorial before queued missions
        /// start becoming nodes; the wait ends sooner if the tutorial flags clear first.
        /// </summary>
        [SerializeField]
        private float firstMissionNotificationShowWaitSeconds = 1.5f;
        /// <summary>
        /// A notification page stays up for this many seconds after its push completes, and is then
        /// popped.
        /// </summary>
        [SerializeField]
        private float missionNotificationHideWaitSeconds = 2f;

        /// <summary>
        /// Carries the ID of a mission whose started pop-up is being pushed; SetupAsync delays it
        /// by MissionAppendWaitTimeSeconds before revealing the HUD node, so the node enters after
        /// the pop-up begins.
        /// </summary>
        private readonly Subject<string> onStartedNotification = new Subject<string>();
        /// <summary>
        /// Carries the ID of a succeeded mission; after MissionRemoveWaitTimeSeconds its node is
        /// removed from the page.
        /// </summary>
        private readonly Subject<string> onSuccessNotification = new Subject<string>();

        /// <summary>
        /// Holds only the two delayed notification subscriptions; per-node subscriptions go to each
        /// node's own Disposables instead.
        /// </summary>
        private readonly CompositeDisposable allMissionNodeDisposables = new CompositeDisposable();

        /// <summary>
        /// This is assigned before the first await in SetupAsync, which runs synchronously inside
        /// Initialize, so it is set once Initialize has been called.
        /// </summary>
        private PageContainer subPageContainer = default;

        public override IEnumerator Initialize()
        {
            // The coroutine ends at once. SetupAsync keeps running on its own, and its awaits are
            // cancelled when this object is destroyed.
            SetupAsync(this.GetCancellationTokenOnDestroy()).Forget();
            yield break;
        }

        public override IEnumerator WillPopExit()
        {
            // Delays the page's exit until any push or pop of a notification page has finished.
            yield return new WaitWhile(() => subPageContainer.IsInTransition);
        }

        private async UniTask SetupAsync(CancellationToken token = default)
        {
            subPageContainer = PageContainer.Find(missionModel.KeyData.MissionNotificationContainerKey);

            // Preloading both notification pages keeps the first push from loading them; OnDestroy
            // releases them.
            subPageContainer.Preload(missionModel.KeyData.MissionStatedNotificationViewKey, true).ToUniTask().Forget();
            subPageContainer.Preload(missionModel.KeyData.MissionSuccessedNotificationViewKey, true).ToUniTask().Forget();

            // ObserveEveryValueChanged polls each frame, so the page fades out the frame its
            // active node count reaches 0 and reappears as soon as any node is active.
            pageView.ObserveEveryValueChanged(x => x.ActiveMissionNodesCount())
                .TakeUntilDestroy(this)
                .Subscribe(count =>
                {
                    if (count == 0)
                    {
                        pageView.SetAlpha(0f);
                    }
                    else
                    {
                        pageView.SetAlpha(1f);
                    }
                });

            // Once the game state is Failed or GameOver, mission starts are ignored.
            missionModel.MissionEvent.OnStarted
                .TakeUntilDestroy(this)
                .Where(_ => !IsGameOver())
                .Subscribe(missionData =>
                {
                    StartMission(missionData);
                });

            missionModel.MissionEvent.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(missionData =>
                {
                    DoneMission(missionData);
                });

            // ObserveEveryValueChanged also emits the current area on subscribe, so node
            // visibility is set immediately and then again on every area change.
            missionModel.ObserveEveryValueChanged(x => x.CurrentArea)
                .TakeUntilDestroy(this)
                .Subscribe(currentArea =>
                {
                    SetActiveMissionNodes(currentArea);
                });

            // WhenAny finishes on whichever comes first: the tutorial neither covering the screen
            // nor having something scheduled for when the area becomes playable, or
            // firstMissionNotificationShowWaitSeconds passing.
            await UniTask.WhenAny(
            UniTask.WaitWhile(() => missionModel.InGameTutorialEvent.IsScreenCovered.Value || missionModel.InGameTutorialEvent.IsScheduledOnAreaPlayable.Value),
            UniTask.Delay(TimeSpan.FromSeconds(firstMissionNotificationShowWaitSeconds)));

            // Only one queued mission is handled per frame, so three queued missions become nodes
            // over three frames.
            this.UpdateAsObservable()
                .Where(_ => missionModel.ShowMissionDataQueueCount > 0)
                .Subscribe(_ =>
                {
                    var missionData = missionModel.DequeueShowMissionData();
                    var condition = missionModel.GetCondition(missionData.ID);

                    var node = AddMissionNode(missionData);
                    // A new node starts hidden. It is revealed here only for missions that have
                    // already succeeded; otherwise the delayed onStartedNotification stream
                    // reveals it.
                    node.SetActive(false);
                    SetMissionNodeContents(node);

                    // An already-succeeded mission is reset and shown at once unless it is secret.
                    if (condition.IsSucceed.Value == true)
                    {
                        pageView.ResetMission(node);
                        node.SetActive(!missionData.IsSecretMission);
                    }

                    // AddMissionNode already ran SetupMissionNode, so a non-stage mission runs it
                    // a second time here and adds a second set of subscriptions to
                    // node.Disposables.
                    if (missionData.Type != MissionType.StageMission)
                    {
                        SetupMissionNode(node);
                    }

                    // Secret missions get no started notification, so nothing from the started
                    // stream reveals their node.
                    if (missionData.IsSecretMission == false)
                    {
                        var notification = new MissionNotificationData(missionData, MissionNotificationType.Started);
                        notificationModel.Enqueue(notification);
                    }
                });

            // A notification is pushed only when the sub container is empty and idle, the tutorial
            // does not cover the screen, the state is Playing, and the model holds one for the
            // current area. Peek leaves the entry queued; ShowNotificationAsync dequeues it after
            // the push.
            this.LateUpdateAsObservable()
                .Where(_ => IsShowingNotification() == false)
                .Where(_ => IsPossibleNotification())
                .Where(_ => notificationModel.AnyShowNotifications(missionModel.CurrentArea))
                .Subscribe(_ =>
                {
                    var missionNotification = notificationModel.Peek(missionModel.CurrentArea);
                    ShowNotificationAsync(missionNotification, token).Forget();
                });

            // The IsDone check runs after the delay, so a mission that finished during the wait is
            // not revealed.
            onStartedNotification
                .TakeUntilDestroy(this)
                .Delay(TimeSpan.FromSeconds(pageView.MissionAppendWaitTimeSeconds))
                .Where(id => missionModel.GetCondition(id).IsDone.Value == false)
                .Subscribe(id =>
                {
                    var node = pageView.FindMissionNode(id);
                    node.SetActive(true);
                    node.PlayEnterAnimation(true);
                })
                .AddTo(allMissionNodeDisposables);

            // This removal passes true for both flags, whereas the area-finished removal in
            // DoneMission passes false for both.
            onSuccessNotification
                .TakeUntilDestroy(this)
                .Delay(TimeSpan.FromSeconds(pageView.MissionRemoveWaitTimeSeconds))
                .Subscribe(id =>
                {
                    var node = pageView.FindMissionNode(id);
                    pageView.RemoveMissionNode(node, true, true);
                })
                .AddTo(allMissionNodeDisposables);
        }

        /// <summary>
        /// An existing node is touched only when AddMission returns false. If the mission has not
        /// succeeded, the node is reset and shown only if the mission is not secret and its started
        /// notification was already shown; non-stage missions are then set up again.
        /// </summary>
        private void StartMission(MissionData missionData)
        {
            if (missionModel.AddMission(missionData) == false)
            {
                var id = missionData.ID;
                var condition = missionModel.GetCondition(id);
                var node = pageView.FindMissionNode(id);

                if (condition.IsSucceed.Value == false)
                {
                    pageView.ResetMission(node);
                    node.SetActive(!missionData.IsSecretMission && condition.IsShowedNotification);
                }

                if (missionData.Type != MissionType.StageMission)
                {
                    SetupMissionNode(node);
                }
            }
        }

        /// <summary>
        /// When no node exists, nothing happens, not even the area-finished hook. A success without
        /// IsHideNotification makes sure the node is in MissonNodes, queues a Succeed notification
        /// and shows the node with the success icon. Every other case, including a success with
        /// IsHideNotification set, gets the failed icon.
        /// </summary>
        private void DoneMission(MissionData missionData)
        {
            var id = missionData.ID;
            var condition = missionModel.GetCondition(id);
            var node = pageView.FindMissionNode(id);
            if (node == null)
            {
                return;
            }

            if (condition.IsSucceed.Value == true && missionData.IsHideNotification == false)
            {
                bool isFindSucceedMission = pageView.MissonNodes.Any(x => missionData.ID == x.MissionData.ID);
                if (isFindSucceedMission == false)
                {
                    node = AddMissionNode(missionData);
                    node.SetActive(true);
                }

                var notification = new MissionNotificationData(missionData, MissionNotificationType.Succeed);
                notificationModel.Enqueue(notification);

                node.SetActive(true);
                node.PlayEnterAnimation(true);
                node.ChangeSucceedIcon();
            }
            else
            {
                node.ChangeFailedIcon();
            }

            // The close line is enabled for both outcomes.
            node.SetEnableCloseLine(true);

            // Because this subscription is added to the node's own Disposables, clearing them at
            // area end also disposes this subscription and the node's other ones.
            var disposables = node.Disposables;
            missionModel.OnAreaFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    pageView.RemoveMissionNode(node, false, false);
                    disposables?.Clear();
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// The method pushes the page for the notification type and awaits the push. It then
        /// dequeues the entry and, if a page is still in the container, waits
        /// missionNotificationHideWaitSeconds and any transition, then pops the page unless a scene
        /// is loading.
        /// </summary>
        private async UniTask ShowNotificationAsync(IMissionNotificationData missionNotification, CancellationToken token = default)
        {
            switch (missionNotification.Type)
            {
                case MissionNotificationType.Started:
                    {
                        var condition = missionModel.GetCondition(missionNotification.ID);
                        var missinoData = missionNotification.MissionData;
                        // A started notification is skipped when the mission is already done, did
                        // not succeed and IsOneChange is set. The break only leaves the switch, so
                        // the entry is still dequeued below without any page being shown.
                        if (condition.IsDone.Value && !condition.IsSucceed.Value && missinoData.IsOneChange)
                        {
                            break;
                        }

                        // The flag is set before the push, so a later StartMission for the same
                        // mission can show its node again.
                        condition.SetShowedNotification();
                        onStartedNotification.OnNext(missionNotification.ID);

                        await subPageContainer.Push(missionModel.KeyData.MissionStatedNotificationViewKey,
                                                    playAnimation: true,
                                                    stack: false,
                                                    onLoad: page =>
                                                    {
                                                        SetNotificationData(missionNotification, page);
                                                    },
                                                    true).ToUniTask(PlayerLoopTiming.Update, token);
                    }
                    break;

                case MissionNotificationType.Succeed:
                    {
                        // The sound plays and the removal timer starts as soon as the success push
                        // begins, not after it completes.
                        Sound.SE.NormaClearA();
                        onSuccessNotification.OnNext(missionNotification.ID);

                        await subPageContainer.Push(missionModel.KeyData.MissionSuccessedNotificationViewKey,
                                                    playAnimation: true,
                                                    stack: false,
                                                    onLoad: page =>
                                                    {
                                                        SetNotificationData(missionNotification, page);
                                                    },
                                                    true).ToUniTask(PlayerLoopTiming.Update, token);
                    }
                    break;
            }
            // The dequeue uses the mission's own area, while the Peek that chose this entry used
            // the model's current area.
            notificationModel.Dequeue(missionNotification.MissionData.Area);

            // スタックされているとき（演出が終わってない時）のみ
            if (subPageContainer.Pages.Count > 0)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(missionNotificationHideWaitSeconds), cancellationToken: token);
                await UniTask.WaitWhile(() => subPageContainer.IsInTransition, cancellationToken: token);
                // The pop is skipped while a scene is loading, so the page stays in the container.
                if (optionModel.IsLoadingScene == false)
                {
                    await subPageContainer.Pop(true)
                        .WithCancellation(token);
                }
            }

            // The local function fills the notification page as it loads. The item icon is hidden
            // first and only gets a sprite when the model has one; a secret mission's success uses
            // SecretMissionClearEntryKey as its entry text.
            void SetNotificationData(IMissionNotificationData missionNotification,
                            Page page)
            {
                var missinoData = missionNotification.MissionData;
                var missionNotificationPage = page.GetComponent<MissionNotificationPageView>();
                missionNotificationPage.SetActiveItemIcon(false);
                missionNotificationPage.SetDescription(missinoData.DescriptionData, missinoData.Contents);
                missionNotificationPage.SetActiveLandmarkIcon(missinoData.Contents == MissionContents.ReachCheckPoint);
                if (notificationModel.TryGetIconSprite(missinoData, out var sprite))
                {
                    missionNotificationPage.SetItemIconSprite(sprite);
                }

                if (missionNotification.Type == MissionNotificationType.Succeed && missinoData.IsSecretMission)
                {
                    missionNotificationPage.SetEntryNotificationTypeText(missionModel.KeyData.SecretMissionClearEntryKey);
                }
            }
        }

        /// <summary>
        /// The node is created on the page view and its subscriptions are wired before it is
        /// returned.
        /// </summary>
        private IMissionNodeSetter AddMissionNode(MissionData missionData)
        {
            var node = pageView.AddMissonNode(missionData);
            SetupMissionNode(node);
            return node;
        }

        /// <summary>
        /// This sets the icon and landmark flag and keeps the time text in step with ElapsedTime.
        /// For a non-stage mission still unfinished when the area ends, it clears the node's
        /// Disposables, which stops the timer text and this hook itself.
        /// </summary>
        private void SetupMissionNode(IMissionNodeSetter node)
        {
            var missionData = node.MissionData;
            var id = missionData.ID;
            var condition = missionModel.GetCondition(id);
            var disposables = node.Disposables;

            if (missionModel.TryGetIconSprite(missionData, out var sprite))
            {
                pageView.SetItemIcon(node, sprite);
            }

            node.SetActiveLandmarkIcon(missionData.Contents == MissionContents.ReachCheckPoint);

            condition.ElapsedTime
                .TakeUntilDestroy(this)
                .Subscribe(elapsedTime =>
                {
                    node.SetTimeCountText(elapsedTime, condition.LimitTime);
                })
                .AddTo(disposables);

            missionModel.OnAreaFinished
                .TakeUntilDestroy(this)
                .Where(_ => missionData.Type != MissionType.StageMission)
                .Where(_ => condition.IsDone.Value == false)
                .Subscribe(_ =>
                {
                    disposables?.Clear();
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// This writes progress text for the mission's content type and keeps it updated. The
        /// subscriptions go into a local CompositeDisposable that is cleared once the target is
        /// reached. Updates are filtered out while missionCount is true or the condition is timed
        /// out.
        /// </summary>
        private void SetMissionNodeContents(IMissionNodeSetter node)
        {
            void SetCountText(int count, MissionDefeatSpecificEnemyCondition condition)
            {
                var total = condition.LeaderCount;
                // For example, with LeaderCount 3 and count 1 left, current is 2 and the text is
                // "[2 / 3]". When the total is 1 or less, the text is empty.
                var current = Mathf.Clamp(total - count, 0, total);
                node.SetCountText(total > 1 ? $"[{current} / {total}]" : string.Empty);
            }

            var disposables = new CompositeDisposable();
            var missionData = node.MissionData;
            var missionCondition = missionModel.GetCondition(missionData.ID);

            switch (missionData.Contents)
            {
                case MissionContents.DefeatAllEnemy:
                    node.SetCountText(string.Empty);
                    break;

                case MissionContents.DefeatSpecificEnemy:
                    {
                        var condition = missionCondition as MissionDefeatSpecificEnemyCondition;
                        // The first call passes LeaderCount as the remaining count, so the text
                        // starts at "[0 / total]".
                        SetCountText(condition.LeaderCount, condition);
                        condition.ObserveEveryValueChanged(x => x.LeaderLeft)
                            .TakeUntilDestroy(this)
                            .Where(count => !missionCount()
                            && missionCondition.IsTimeUp == false)
                            .Subscribe(count =>
                            {
                                SetCountText(count, condition);
                                if (count <= 0)
                                {
                                    disposables?.Clear();
                                }
                            })
                            .AddTo(disposables);
                    }
                    break;

                case MissionContents.SurviveFixedTime:
                    node.SetCountText(string.Empty);
                    break;

                case MissionContents.DestroyObject:
                    {
                        // Every counter writes the same text, so it shows the counter that changed
                        // last. Clearing the shared disposables when any one counter reaches its
                        // target also stops the others.
                        var counters = (missionCondition as MissionDestroyObjectCondition).Counters;
                        for (var i = 0; i < counters.Length; i++)
                        {
                            var counter = counters[i];
                            counter.ObserveEveryValueChanged(x => x.Current)
                                .TakeUntilDestroy(this)
                                .Where(count => !missionCount()
                                && missionCondition.IsTimeUp == false)
                                .Subscribe(count =>
                                {
                                    var target = counter.DestroyCount;
                                    // For example, DestroyCount 5 and count 7 display "[5 / 5]".
                                    var current = Mathf.Min(count, target);
                                    node.SetCountText($"[{current} / {target}]");
                                    if (count >= target)
                                    {
                                        disposables?.Clear();
                                    }
                                })
                                .AddTo(disposables);
                        }
                    }
                    break;

                case MissionContents.ReachCheckPoint:
                    node.SetCountText(string.Empty);
                    break;

                case MissionContents.GetFixedScore:
                    {
                        var condition = missionCondition as MissionGetFixedScoreCondition;

                        condition.ObserveEveryValueChanged(x => x.Current)
                            .TakeUntilDestroy(this)
                            .Where(_ => !missionCount() && missionCondition.IsTimeUp == false)
                            .Subscribe(score =>
                            {
                                var target = condition.TargetScore;
                                var current = Mathf.Min(score, target);
                                node.SetCountText($"[{current} / {target}]");

                                if (score >= target)
                                {
                                    disposables?.Clear();
                                }
                            })
                            .AddTo(disposables);
                    }
                    break;

                case MissionContents.GetFixedCombo:
                    {
                        var condition = missionCondition as MissionGetFixedComboCondition;

                        // Combo comes from the model's observable rather than per-frame polling,
                        // so only emitted values update the text.
                        missionModel.CurrentComboCount
                            .TakeUntilDestroy(this)
                            .Where(_ => !missionCount() && missionCondition.IsTimeUp == false)
                            .Subscribe(combo =>
                            {
                                var target = condition.TargetCombo;
                                var current = Mathf.Min(combo, target);
                                node.SetCountText($"[{current} / {target}]");

                                if (combo >= target)
                                {
                                    disposables?.Clear();
                                }
                            })
                            .AddTo(disposables);
                    }
                    break;

                case MissionContents.CollectItems:
                    {
                        var condition = missionCondition as MissionCollectItemsCondition;
                        var counters = condition.Counters;
                        // Only the first counter is tracked, so progress on any other counter is
                        // never shown.
                        counters[0].ObserveEveryValueChanged(x => x.Current)
                            .TakeUntilDestroy(this)
                            .Where(_ => !missionCount() && missionCondition.IsTimeUp == false)
                            .Subscribe(count =>
                            {
                                var target = counters[0].CollectCount;
                                var current = Mathf.Min(count, target);
                                node.SetCountText($"[{current} / {target}]");

                                if (count >= target)
                                {
                                    disposables?.Clear();
                                }
                            })
                            .AddTo(disposables);
                    }
                    break;
            }

            // This is true when the mission is done without succeeding.
            bool missionCount()
                => missionCondition.IsDone.Value && !missionCondition.IsSucceed.Value;
        }

        /// <summary>
        /// A node shows only when its mission is in the current area or is a stage mission, and is
        /// neither secret nor done. For example, an area-2 mission while the current area is 3 is
        /// hidden unless it is a stage mission.
        /// </summary>
        private void SetActiveMissionNodes(int currentArea)
        {
            foreach (IMissionNodeSetter node in pageView.MissonNodes)
            {
                var data = node.MissionData;
                var isNowArea = data.Area == currentArea;
                var isStage = data.Type == MissionType.StageMission;
                var isSecret = data.IsSecretMission;
                var isDone = missionModel.GetCondition(data.ID).IsDone.Value;
                var isActive = (isNowArea || isStage) && !isSecret && !isDone;
                node.SetActive(isActive);
            }
        }

        private bool IsPossibleNotification()
            => !missionModel.InGameTutorialEvent.IsScreenCovered.Value && (missionModel.GameState.Current.Value == GameState.Playing);

        /// <summary>
        /// This is true while a notification page is stacked or a push or pop is in progress, and
        /// it blocks the next push.
        /// </summary>
        private bool IsShowingNotification()
            => (subPageContainer.Pages.Count > 0) || subPageContainer.IsInTransition;

        private bool IsGameOver()
        {
            var state = missionModel.GameState.Current.Value;
            return state == GameState.Failed || state == GameState.GameOver;
        }

        /// <summary>
        /// The page view learns of this presenter in Awake, before any page lifecycle call.
        /// </summary>
        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        /// <summary>
        /// This releases both preloaded notification pages, unregisters from the page view and
        /// disposes the delayed reveal and removal subscriptions.
        /// </summary>
        private void OnDestroy()
        {
            subPageContainer.ReleasePreloaded(missionModel.KeyData.MissionStatedNotificationViewKey);
            subPageContainer.ReleasePreloaded(missionModel.KeyData.MissionSuccessedNotificationViewKey);

            pageView.RemoveLifecycleEvent(this);
            allMissionNodeDisposables.Dispose();
            allMissionNodeDisposables.Clear();
        }
    }
}
