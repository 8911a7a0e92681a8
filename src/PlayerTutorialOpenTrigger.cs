/*
 * Opens an in-game tutorial when a tutorial event arrives, but only for the leader player, when no
 * tutorial is in transition, the game is not paused, the player object is active, and the save
 * data has no record of that tutorial name. The tutorial is started with this player's input.
 */
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerTutorialOpenTrigger : MonoBehaviour
    {
        [Inject]
        private ITutorialModel model = null;

        [Inject]
        private IPauseEventSetter pauseEvent = null;

        [Inject]
        private IInGameTutorialEvent inGameTutorialEvent = null;

        [Inject]
        private ISaveDataHolder saveDataHolder = null;

        [Inject]
        private IPlayerGamingInput gamingInput = null;

        [Inject]
        private IPlayerCondition condition = null;

        private void Start()
        {
            inGameTutorialEvent.OnRecieved.TakeUntilDestroy(this)
                .Where(_ => condition.IsLeader)
                .Where(_ => CanOpen())
                .Where(tutorialName => !saveDataHolder.GameSave.ExistsTutorialName(tutorialName))
                .Subscribe(tutorialName =>
                {
                    model.StartTutorial(tutorialName, gamingInput.Input);
                });
        }

        /// <summary>
        /// チュートリアルを開くことがOKな状態かどうか判定する
        /// </summary>
        private bool CanOpen() =>
            !model.IsInTransition &&   // 他のチュートリアルが開いていない
            !pauseEvent.IsPause &&      // ポーズ画面が開いていない
            gameObject.activeInHierarchy;   // プレイヤーが死亡していない
    }
}
