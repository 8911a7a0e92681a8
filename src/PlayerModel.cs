/*
 * Exposes the Animancer component and animation asset list of a player model, and switches shadow
 * casting for the renderers beneath it.
 */
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのアニメーションを管理するクラス
    /// </summary>
    public class PlayerModel : MonoBehaviour, IPlayerModel
    {
        [SerializeField] AnimancerComponent animancer;
        public AnimancerComponent Animator => animancer;

        [SerializeField] PlayerAnimationAssetList animationAssetList;
        public PlayerAnimationAssetList AnimationAssetList => animationAssetList;

        /// <summary>
        /// 影の描画を切り替える
        /// </summary>
        public void SetIsCastShadow(bool isCastShadow)
        {
            var settings = isCastShadow ?
                UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
            // Inactive children are not returned, so renderers activated later keep their previous
            // shadow mode.
            var allRender = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var render in allRender)
            {
                render.shadowCastingMode = settings;
            }
        }

    }
}
