/*
 * Service that animates a color property on the enemy's model renderer along a gradient over the
 * node's run, then writes a fixed default color at end. OnStart resets the timer and caches the
 * duration. Each OnUpdate advances the time, turns it into a gradient position and writes the
 * result through a reused property block.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    public class EnemyMaterialPropertyBlockColorGradientNode : Service
    {
        [SerializeField]
        private string propertyName;

        [SerializeField, ColorUsage(true, true)]
        private Color defaultColor;

        [SerializeField]
        public Gradient gradation;

        [SerializeField]
        private FlexibleFloat duration;


        float elapsed;
        float durationValue;

        [Inject]
        private IEnemyModel enemyModel;

        private MaterialPropertyBlock materialPropertyBlock;

        protected override void OnAwake()
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        private void SetColor(Color color)
        {

            var renderer = enemyModel.ModelRenderer;
            // The renderer's current block is read first, so other properties already set on it
            // are kept and only propertyName is overwritten.
            renderer.GetPropertyBlock(materialPropertyBlock);

            materialPropertyBlock.SetVector(propertyName, color);

            renderer.SetPropertyBlock(materialPropertyBlock);
        }

        protected override void OnStart()
        {
            elapsed = 0f;
            durationValue = duration.value;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            elapsed += Time.deltaTime;

            // Example: with duration 2 and elapsed 1, the ratio is 0.5, which is the gradient's
            // midpoint.
            var value = elapsed / durationValue;
            SetColor(gradation.Evaluate(value));
        }

        protected override void OnEnd()
        {
            SetColor(defaultColor);
        }
    }
}
