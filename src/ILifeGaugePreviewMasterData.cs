/*
 * Supplies the life gauge preview prefab and its texture size as integers.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ILifeGaugePreviewMasterData
    {
        /// <summary>
        /// 生成するオブジェクトのプレハブ
        /// </summary>
        LifeGaugePreview LifeGaugePreviewPrefab { get; }

        Vector2Int TextureSize { get; }
    }
}
