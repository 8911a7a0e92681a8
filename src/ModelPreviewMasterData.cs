/*
 * Inspector asset holding the default model preview prefab and the preview texture size, which
 * ModelPreviewGenerator reads through IModelPreviewMasterData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ModelPreviewMasterData", menuName = "Gardador/SBW/Preview/ModelPreviewMasterData")]
    public class ModelPreviewMasterData : ScriptableObject, IModelPreviewMasterData
    {
        /// <summary>
        /// モデルプレビュー用プレハブ
        /// </summary>
        [SerializeField]
        private ModelPreview modelPreviewPrefab = default;
        /// <summary>
        /// プレビューテクスチャのサイズ
        /// </summary>
        [SerializeField]
        private Vector2Int textureSize = default;
        
        /// <summary>
        /// Read-only accessors; both values are set only in the inspector.
        /// </summary>
        public ModelPreview ModelPreviewPrefab => modelPreviewPrefab;
        public Vector2Int TextureSize => textureSize;
    }
}
