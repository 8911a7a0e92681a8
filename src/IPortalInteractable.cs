/*
 * Something that interacts with portals: entry and exit callbacks, an interactable flag, its
 * PlayerInput and whether its player is the leader.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IPortalInteractable
    {
        bool IsInteractable { get; }

        void OnEnterPortal(Portal portal);
        void OnExitPortal();

        PlayerInput PlayerInput { get; }

        bool IsPlayerLeader { get; }
    }
}
