/*
 * Shows one named in-game tutorial when a chosen trigger happens, then destroys its own game
 * object, which also ends every subscription bound with TakeUntilDestroy. Start subscribes to
 * whichever event the trigger type selects: the area becoming playable, stage success, the area
 * outro finishing, or a matching mission finishing successfully. The OnTriggerEnter type instead
 * waits for the leader player to enter this object's trigger during play.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class InGameTutorialRegister : MonoBehaviour
    {
        public enum TriggerType
        {
            None = 0,
            OnAreaPlayable,
            OnTriggerEnter,
            OnStageSuccess,
            OnAreaOutroFinished,
            OnMissionSucceeded
        }

        [SerializeField] private TriggerType triggerType;
        [SerializeField] private string tutorialName;
        [SerializeField] private string triggerMissionID;

        [Inject] private IInGameTutorialEventTrigger inGameTutorialEvent;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IMissionEvent missionEvent;
        [Inject] private IMissionConditionGetter missionConditionGetter;
        [Inject] private IGameState gameState;

        private void Start()
        {
            // None and OnTriggerEnter fall through with no subscription; OnTriggerEnter is handled
            // by the physics callback below.
            switch (triggerType)
            {
                case TriggerType.OnAreaPlayable:
                    RegisterTutorialOnAreaPlayable();
                    break;
                case TriggerType.OnStageSuccess:
                    RegisterTutorialOnStageSuccess();
                    break;
                case TriggerType.OnAreaOutroFinished:
                    RegisterTutorialOnAreaOutroFinished();
                    break;
                case TriggerType.OnMissionSucceeded:
                    RegisterTutorialOnMissionSucceeded();
                    break;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (triggerType != TriggerType.OnTriggerEnter) return;

            // Entries while the game is in any other state are ignored, and the object stays for a
            // later entry.
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            if (!other.gameObject.TryGetComponent<IPlayer>(out var player)) return;
            if (!player.Condition.IsLeader) return;

            ShowTutorial();
        }

        private void RegisterTutorialOnAreaPlayable()
        {
            // The flag is set at Start, before OnAreaPlayable can fire.
            inGameTutorialEvent.ScheduledOnAreaPlayable(true);

            areaSequenceEvent.OnAreaPlayable
                .TakeUntilDestroy(this)
                .Subscribe(_ => ShowTutorial());
        }

        private void RegisterTutorialOnStageSuccess()
        {
            // DistinctUntilChanged keeps a repeated Success value from showing the tutorial again
            // before Unity's deferred Destroy takes effect.
            gameState.Current
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(state => state == GameState.Success)
                .Subscribe(_ => ShowTutorial());
        }

        private void RegisterTutorialOnAreaOutroFinished()
        {
            areaSequenceEvent.OnAreaOutroFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ => ShowTutorial());
        }

        private void RegisterTutorialOnMissionSucceeded()
        {
            missionEvent.OnFinished
                .TakeUntilDestroy(this)
                .Where(missionData => missionData.ID == triggerMissionID)
                .Subscribe(missionData =>
                {
                    // A finished mission is not enough on its own. The tutorial appears only if
                    // that mission's condition reports success, so a failed mission leaves the
                    // object waiting.
                    if (missionConditionGetter.GetCondition(missionData.ID).IsSucceed.Value)
                    {
                        ShowTutorial();
                    }
                });
        }

        private void ShowTutorial()
        {
            inGameTutorialEvent.Show(tutorialName);
            Destroy(gameObject);
        }
    }
}
