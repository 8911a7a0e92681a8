/*
 * Behaviour tree service that writes an HDR color into a named shader property of the enemy
 * model's renderer: the start color when the node starts and the end color when it ends. Both
 * writes read the renderer's current property block first and write it back, so other per-renderer
 * overrides already on it are kept. The property name and renderer are captured in OnStart and
 * reused in OnEnd.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMaterialPropertyBlockHDRColorNode")]
    public class EnemyMaterialPropertyBlockHDRColorNode : Service
    {
        [SerializeField] private FlexibleString propertyName;
        [SerializeField, ColorUsage(true, true)] private Color startColor;
        [SerializeField, ColorUsage(true, true)] private Color endColor;

        [Inject] private IEnemyModel enemyModel;

        private string propertyNameValue;
        /// <summary>
        /// One block is allocated in OnAwake and reused for every write.
        /// </summary>
        private MaterialPropertyBlock materialPropertyBlock;
        private Renderer modelRenderer;

        protected override void OnAwake()
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        protected override void OnStart()
        {
            modelRenderer = enemyModel.ModelRenderer;
            propertyNameValue = propertyName.value;
            modelRenderer.GetPropertyBlock(materialPropertyBlock);
            var color = startColor;
            // Written as a raw Vector4, so HDR components above 1 are stored as given.
            materialPropertyBlock.SetVector(propertyNameValue,
                new Vector4(color.r, color.g, color.b, color.a));
            modelRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        protected override void OnEnd()
        {
            modelRenderer.GetPropertyBlock(materialPropertyBlock);
            var color = endColor;
            materialPropertyBlock.SetVector(propertyNameValue,
                new Vector4(color.r, color.g, color.b, color.a));
            modelRenderer.SetPropertyBlock(materialPropertyBlock);
            modelRenderer = null;
        }

        private void OnDestroy()
        {
            enemyModel = null;
            modelRenderer = null;
            materialPropertyBlock?.Clear();
        }
    }
}
