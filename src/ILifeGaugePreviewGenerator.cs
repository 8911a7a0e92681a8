/*
 * Creates a life gauge preview; the default offset, new(), is Vector3.zero.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ILifeGaugePreviewGenerator
    {
        /// <summary>
        /// ライフゲージプレビュー生成
        /// </summary>
        /// <returns>プレビューのセッター</returns>
        ILifeGaugePreviewSetter Generate(Vector3 offset = new());
    }
}
