/*
 * Adds setters for the game state and the event-scene flag to IGameState.
 */
namespace Gardador.SBW
{
    public interface IGameStateSetter : IGameState
    {
        void SetState(GameState state);
        void SetIsOnEventScene(bool value);
    }
}
