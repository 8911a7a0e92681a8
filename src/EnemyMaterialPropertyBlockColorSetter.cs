/*
 * Service that writes one color into a named shader property on the enemy's model renderer each
 * time its node starts, and leaves it there after the node ends.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMaterialPropertyBlockColorSetter")]
    public class EnemyMaterialPropertyBlockColorSetter : Service
    {
        [SerializeField]
        private string propertyName;

        [SerializeField]
        private FlexibleColor color;

        [Inject]
        private IEnemyModel enemyModel;

        private MaterialPropertyBlock materialPropertyBlock;

        protected override void OnAwake()
        {
            // One block is made at awake and reused. It is filled from the renderer on each start,
            // so existing per-renderer properties survive.
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        protected override void OnStart()
        {
            var renderer = enemyModel.ModelRenderer;
            renderer.GetPropertyBlock(materialPropertyBlock);

            var colorValue = color.value;
            // The color is written as a Vector4 of its r, g, b and a channels.
            materialPropertyBlock.SetVector(propertyName, new Vector4(colorValue.r, colorValue.g, colorValue.b, colorValue.a));

            renderer.SetPropertyBlock(materialPropertyBlock);
        }
    }
}
