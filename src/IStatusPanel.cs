/*
 * Gives a per-player status panel its UI input module, multiplayer event system, status page
 * container and key guide parent.
 */
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public interface IStatusPanel
    {
        InputSystemUIInputModule UIInputModule { get; }
        MultiplayerEventSystem MultiplayerEventSystem { get; }
        PageContainer StatusPageContainer { get; }
        KeyGuideParent KeyGuideParent { get; }
    }
}
