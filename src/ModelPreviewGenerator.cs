/*
 * Instantiates a model preview prefab through Zenject, creates its texture at the size from master
 * data, and returns it as a setter interface.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class ModelPreviewGenerator : IModelPreviewGenerator
    {
        [Inject]
        private IModelPreviewMasterData modelPreviewMasterData = default;
        [Inject]
        private DiContainer container = default;

        /// <summary>
        /// 指定したモデルのプレビューを生成する
        /// </summary>
        public IModelPreviewSetter Generate(ModelPreview modelPreview = null)
        {
            // A null argument falls back to the prefab stored in master data.
            var modelPrefab = modelPreview ?? modelPreviewMasterData.ModelPreviewPrefab;
            var textureSize = modelPreviewMasterData.TextureSize;

            var preview = container.InstantiatePrefabForComponent<ModelPreview>(modelPrefab);
            // The texture size always comes from master data, even when a prefab is passed in.
            preview.Create(textureSize);
            return preview;
        }

        private void OnDestroy()
        {
            // Note : Zenject側がリタイアするより先にContainerでInstantiateしたオブジェクトがリタイアしようとしてエラーになるのでここで参照を切っておいてリタイアを防ぐ
            container = null;
        }
    }
}
