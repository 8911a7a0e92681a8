/*
 * A game flow scene type with no members of its own.
 */
namespace Gardador.SBW
{
    public interface IStageSelectMapScene : IGameFlowScene
    {
    }
}
