/*
 * Supplies the model preview prefab and its texture size.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IModelPreviewMasterData
    {
        ModelPreview ModelPreviewPrefab { get; }

        Vector2Int TextureSize { get; }
    }
}
