/*
 * Base for portal-side objects that show or hide a key guide at their own transform, choosing
 * between a warp guide and an open guide by key. It also asks the portal unlocker whether a portal
 * address can currently be unlocked. Subclasses decide when to call these methods.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 入場に必要なアイテム数が足りない際に、プレイヤー付近に表示させる処理
    /// </summary>
    public abstract class PortalKeyGuide : MonoBehaviour
    {
        [Inject] private IKeyGuideView keyGuideView;
        [Inject] private IPortalUnlocker portalUnlocker;
        
        
        protected void ShowWarpKeyGuide(PlayerInput playerInput)
        {
            keyGuideView.Show(transform, WarpKeyGuide, playerInput);
        }

        protected void ShowOpenKeyGuide(PlayerInput playerInput)
        {
            keyGuideView.Show(transform, OpenKeyGuide, playerInput);
        }

        protected void Hide()
        {
            keyGuideView.Hide(transform);
        }

        protected bool IsUnlockable(PortalAddress address)
        {
            PortalUnlockRequest request = new PortalUnlockRequest(address);
            return portalUnlocker.IsUnlockable(request);
        }
        
        /// <summary>
        /// These keys select which guide the key guide view shows.
        /// </summary>
        private static readonly string WarpKeyGuide = "Ingame_PortalKeyGuide";
        private static readonly string OpenKeyGuide = "Ingame_PortalOpenKeyGuide";
    }
}
