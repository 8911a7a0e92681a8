/*
 * A game flow scene that also exposes its Unity Scene handle.
 */
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{

    public interface IStageAreaScene : IGameFlowScene
    {
        Scene Scene { get; }
    }

}
