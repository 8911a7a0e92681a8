/*
 * Instantiates the life gauge preview prefab through Zenject's DiContainer, so its injections are
 * filled, places it at the given local offset, and creates it at the master data texture size
 * before returning it as a setter.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class LifeGaugePreviewGenerator : ILifeGaugePreviewGenerator
    {
        [Inject]
        private ILifeGaugePreviewMasterData lifeGaugePreviewMasterData;
        [Inject]
        private DiContainer container;

        public ILifeGaugePreviewSetter Generate(Vector3 offset = default)
        {
            var preview = container.InstantiatePrefabForComponent<LifeGaugePreview>(lifeGaugePreviewMasterData.LifeGaugePreviewPrefab);
            preview.transform.localPosition = offset;
            preview.Create(lifeGaugePreviewMasterData.TextureSize);
            return preview;
        }
    }
}
