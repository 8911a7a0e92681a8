/*
 * Gathers injected in-game services behind one model. It forwards the game state, the player list
 * and the unlock message streams, exposes view keys and key data objects from their owners, and
 * passes mission guide requests to the message event. Every getter reads through to an injected
 * dependency at call time. The only state the class owns is the menu-open flag.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class InGameModel : IInGameModel
    {
        [Inject] private IGameState gameState;
        /// <summary>
        /// These are read-only reactive properties, so consumers can observe the game state and the
        /// event-scene flag without setting them.
        /// </summary>
        public IReadOnlyReactiveProperty<GameState> CurrentGameState => gameState.Current;
        public IReadOnlyReactiveProperty<bool> IsOnEventScene => gameState.IsOnEventScene;

        
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IInGameKeyData inGameKeyData;

        [Inject] private IComboCounterKeyData comboCounterKeyData;
        [Inject] private IScoreKeyData scoreKeyData;
        [Inject] private IMissionKeyData missionKeyData;
        [Inject] private IOptionKeyData optionKeyData;
        [Inject] private IResultModel resultModel;
        [Inject] private IGameOverModel gameOverModel;

        [Inject] private IInGameOptionModel inGameOptionModel;
        [Inject] private IPlayerList playerList;
        [Inject] private IPortalOpenMessageModel portalOpenMessageModel;

        [Inject] private IInGameMissionGuidMessageEvent missionGuidMessageEvent;
        /// <summary>
        /// The request goes into the mission guide model's priority queue. Display is left to the
        /// presenter that watches that queue.
        /// </summary>
        public void MissionGuidMessageRequest(MissionGuidMessageData data) => missionGuidMessageEvent.MessageRequest(data);


        public IObservable<IPlayer> OnPlayerAdded => playerList.OnPlayerAdded;
        public IObservable<IPlayer> OnPlayerRemoved => playerList.OnPlayerRemoved;
        public System.Collections.Generic.IReadOnlyList<IPlayer> Players => playerList.Players;

        /// <summary>
        /// Starts false, so the menu cannot open until SetEnableMenuOpen(true) is called.
        /// </summary>
        private bool isEnableMenuOpen = false;
        public bool IsEnableMenuOpen => isEnableMenuOpen;
        public void SetEnableMenuOpen(bool isEnable)
        {
            isEnableMenuOpen = isEnable;
        }
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public string ComboCounterViewKey => comboCounterKeyData.ComboCounterViewKey;

        public string ScoreViewKey => scoreKeyData.ScoreViewKey;
        public IInGameKeyData InGameKeyData => inGameKeyData;
        public IOptionKeyData OptionKeyData => optionKeyData;
        public IMissionKeyData MissionKeyData => missionKeyData;
        public IResultKeyData ResultKeyData => resultModel.ResultKeyData;
        public IGameOverKeyData GameOverKeyData => gameOverModel.GameOverKeyData;
        public IObservable<IMessageData> OnUnlockRequested => portalOpenMessageModel.OnUnlockRequested;
        public IMissionModelSetter MissionModel => missionModel;
        public ITutorialModel TutorialModel => tutorialModel;
        public IInGameOptionModel InGameOptionModel => inGameOptionModel;

        [Inject]
        private IMissionModelSetter missionModel;
        [Inject]
        private ITutorialModel tutorialModel;
        public IStageMapModel StageMapModel => stageMapModel;
        [Inject]
        private IStageMapModel stageMapModel;


    }
}
