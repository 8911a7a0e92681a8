/*
 * Adds setting the state and raising the setup-exit and post-update signals.
 */
namespace Gardador.SBW
{

    public interface IStageSelectMapStateSetter : IStageSelectMapState
    {
        void SetState(StageSelectMapState state);
        void ExitSetupStageSelectMap();
        void PostUpdatePlayers();
    }

}
