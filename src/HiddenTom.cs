/*
 * Runs the hidden character's one-time talk event. While the character is not yet found,
 * Player-tagged colliders entering or leaving the trigger are notified and tracked in
 * interactableList. TryTalk starts the async event, marks the character found in the in-game flag
 * and releases every tracked player. The event turns the model toward the talker, disables
 * control, runs a tutorial keyed by the find count, drops any reward boxes, then restores camera
 * and control. If the character is already found at Start, the model is hidden and nothing is
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class HiddenTom : MonoBehaviour
    {
        /// <summary> トムとプレイヤーの距離を考慮しないでのイベント名 </summary>
        private static readonly string EventNameFormat = "HideTom{0:d2}";
        [SerializeField] private HiddenTomRewardSettings rewardSettings;
        [SerializeField] private GameObject model;
        [SerializeField] private TriggerEventObserver enterTriggerEvent;
        [SerializeField] private GameObject eventCamera;
        [Inject] private ITutorialModel tutorialModel;
        [Inject] private IPlayerList playerList;
        [Inject] private IFieldItemSpawner fieldItemSpawner;
        [Inject] private ICurrentArea currentArea;
        [Inject] private HiddenTomConditionRepository conditionRepository;
        [Inject] private IIngameHiddenTomConditionSetter ingameConditionSetter;
        
        [Inject] private IPlayerCamera playerCamera;

        /// <summary>
        /// Found either in the saved repository for the current world or through the in-game flag.
        /// </summary>
        public bool IsFounded => conditionRepository.IsFind(currentArea.World) || ingameConditionSetter.IsFind;

        public bool IsInteracted => interactableList.Any();

        /// <returns> 既に見つけている場合 <see langword="false" /> </returns>
        public bool TryTalk(IPlayer talkPlayer)
        {
            if (IsFounded) return false;

            // Forget runs the event synchronously up to its first await, so the tutorial has
            // already started before the flag below is set.
            StartTalkEvent(talkPlayer).Forget();

            ingameConditionSetter.SetIsFind(true);

            //イベントに移行するので移動不可にする
            foreach (var item in interactableList)
            {
                item.OnExitHiddenTom();
            }

            // Exits are ignored once the character is found, so without this clear the tracked
            // players would stay in the list.
            interactableList.Clear();
            return true;
        }

        /// <summary>
        /// Prefers the input of a tracked leader; otherwise it returns the earliest tracked
        /// player's input, or null when no player is tracked.
        /// </summary>
        public PlayerInput TryGetPlayerInput()
        {
            PlayerInput firstInput = null;
            foreach (var item in interactableList)
            {
                if (item.IsPlayerLeader) return item.PlayerInput;
                // Casting to object compares the reference itself, which skips Unity's overloaded
                // null check.
                if ((object)firstInput == null) firstInput = item.PlayerInput;
            }

            return firstInput;
        }

        private List<IHiddenTomInteractable> interactableList = new List<IHiddenTomInteractable>();

        private void Start()
        {
            if (IsFounded)
            {
                model.SetActive(false);
                return;
            }

            enterTriggerEvent.OnEnter.TakeUntilDestroy(this)
                .Where(_ => !IsFounded)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    var interactable = other.gameObject.GetComponent<IHiddenTomInteractable>();
                    interactable.OnEnterHiddenTom(this);

                    interactableList.Add(interactable);
                });

            enterTriggerEvent.OnExit.TakeUntilDestroy(this)
                .Where(_ => !IsFounded)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    var interactable = other.gameObject.GetComponent<IHiddenTomInteractable>();
                    interactable.OnExitHiddenTom();

                    interactableList.Remove(interactable);
                });
        }

        private async UniTaskVoid StartTalkEvent(IPlayer talkPlayer)
        {
            // 話しかけたプレイヤーに振り向く
            Vector3 position = talkPlayer.Transform.position;
            position.y = transform.position.y;
            model.transform.LookAt(position);

            // プレイヤーとカメラの操作を無効化
            playerList.SetPlayersPlayable(false);
            playerCamera.CinemachineBrainSetting.IgnoreTimeScale();

            eventCamera.SetActive(true);
            
            // 会話スタート
            int numberOfTimesFound = conditionRepository.GetTotalFindCound() + 1;
            string hash = string.Format(EventNameFormat, numberOfTimesFound);
            tutorialModel.StartTutorial(hash, talkPlayer.GamingInput.Input);

            // 会話が終わるまで待機
            await UniTask.WaitWhile(() => tutorialModel.IsOnTutorial);

            if (rewardSettings.TryGetReward(numberOfTimesFound, out var reward))
            {
                var whitePresentBoxItems = reward.WhitePresentBoxItems;
                var goldPresentBoxItems = reward.GoldPresentBoxItems;

                var dropPosition = talkPlayer.Transform.position + FieldItemSpawner.DropOffset;

                // 配列の中身が空じゃない場合に空のプレゼントボックスが出ちゃうので空か判定
                if (whitePresentBoxItems.Any())
                {
                    fieldItemSpawner.SpawnDropPresentBox(whitePresentBoxItems, dropPosition, false);
                }
                if (goldPresentBoxItems.Any())
                {
                    fieldItemSpawner.DropPresentBoxForcedAquisition(goldPresentBoxItems, dropPosition, true);
                }
                
                // The one-second pause before control returns happens only when a box was spawned.
                if (whitePresentBoxItems.Any() || goldPresentBoxItems.Any())
                {
                    await UniTask.Delay(TimeSpan.FromSeconds(1.0));
                }
            }
            
            playerCamera.CinemachineBrainSetting.Reset();
            eventCamera.SetActive(false);
            playerList.SetPlayersPlayable(true);
        }
    }
}
