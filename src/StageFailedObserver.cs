/*
 * Checks on every tick whether all players are dead while the game is Playing, and if they are,
 * raises the failed event.
 */
using Zenject;

namespace Gardador.SBW
{
    public class StageFailedObserver : ITickable
    {
        IGameState gameState;
        IStageFailedEventTrigger failedTrigger;
        IPlayerList playerList;
        
        [Inject]
        public StageFailedObserver(IGameState gameState, IStageFailedEventTrigger failedTrigger, IPlayerList playerList)
        {
            this.gameState = gameState;
            this.failedTrigger = failedTrigger;
            this.playerList = playerList;
        }

        public void Tick()
        {
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }
            
            // With no players the all-dead loop below would pass vacuously, so an empty list never
            // fails the stage.
            if (playerList.Players.Count <= 0)
            {
                return;
            }

            // Any living player ends the check. The notification is raised again on each tick for
            // as long as everyone stays dead and the state is Playing.
            for (int i = 0; i < playerList.Players.Count; i++)
            {
                if (!playerList.Players[i].Condition.IsDead)
                {
                    return;
                }
            }

            failedTrigger.NotifyFailed();
        }
    }
}
