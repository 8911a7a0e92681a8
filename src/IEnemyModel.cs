/*
 * Exposes an enemy's model renderer; the interface is internal, so it is visible only inside its
 * own assembly.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    internal interface IEnemyModel
    {
        /// <summary>
        /// SkinnedMeshRendererがあればそれを、なければRendererを取得する
        /// 両方がなければnullを返す
        /// </summary>
        Renderer ModelRenderer { get; }
    }
}
