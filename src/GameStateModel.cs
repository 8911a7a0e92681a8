/*
 * Shared reactive game state: the current GameState, starting at Standby, and an event-scene flag,
 * both written through setter methods and observed through read-only properties.
 */
using Zenject;
using UniRx;
using System.Linq;

namespace Gardador.SBW
{
    /// <summary>
    /// プロジェクト全体のゲームの状態
    /// </summary>
    public class GameStateModel : IGameStateSetter, IGameState, System.IDisposable
    {
        // 現在のゲーム状態
        private ReactiveProperty<GameState> current = new ReactiveProperty<GameState>(GameState.Standby);
        public IReadOnlyReactiveProperty<GameState> Current => current;

        [Inject] private IPlayerList playerList;
        [Inject] private IPlayerInputAssigner playerInputAssigner;

        // イベントシーン中（カットシーン的な処理をさせてるとき）かどうか
        private ReactiveProperty<bool> isOnEventScene = new ReactiveProperty<bool>(false);
        public IReadOnlyReactiveProperty<bool> IsOnEventScene => isOnEventScene;

        public void SetIsOnEventScene(bool value)
        {
            isOnEventScene.Value = value;
        }

        public void SetState(GameState state)
        {
            current.Value = state;
        }
        

        /// <summary>
        /// Before any player is spawned, the answer comes from the input assignments, so two
        /// assigned inputs give true; once players exist, the player list decides.
        /// </summary>
        public bool IsMultiPlay()
        {
            if (!playerList.Players.Any())
            {
                return playerInputAssigner.GetAssingedCount() > 1;
            }

            return playerList.IsMultiPlayerExsists();
        }

        public void Dispose()
        {
            current.Dispose();
            isOnEventScene.Dispose();
            // The fields are nulled after disposal, so the model must not be used after Dispose.
            current = null; 
            isOnEventScene = null;
        }
    }

}
