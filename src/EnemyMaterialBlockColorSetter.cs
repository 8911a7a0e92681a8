/*
 * Tints one renderer in Start by writing a serialized color into a named shader property through a
 * MaterialPropertyBlock, so material assets are not changed; with no renderer assigned it does
 * nothing.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyMaterialBlockColorSetter : MonoBehaviour
    {
        [SerializeField] private string propertyName;
        [SerializeField] private Color color;
        [SerializeField] private Renderer modelRenderer;

        private MaterialPropertyBlock materialPropertyBlock;

        protected void Awake()
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        protected void Start()
        {
            if (modelRenderer == null)
            {
                return;
            }

            // Reading the current block first keeps any other property values already set on this
            // renderer.
            modelRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetColor(propertyName, color);
            modelRenderer.SetPropertyBlock(materialPropertyBlock);
        }
    }
}
