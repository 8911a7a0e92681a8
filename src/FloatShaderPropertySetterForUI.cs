/*
 * Overrides one float shader property on a UI Graphic by acting as its material modifier.
 * GetModifiedMaterial returns a private copy of the base material with the named float set to
 * value. Enabling, disabling and applied animation changes mark the graphic's material dirty, so
 * the copy gets rebuilt or dropped. The copy is created lazily and destroyed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Gardador.SBW
{
    public class FloatShaderPropertySetterForUI : UIBehaviour, IMaterialModifier
    {
        [SerializeField]
        private string propertyName;

        // 変更するプロパティーの値, プロパティーをModifyしたときは次のフレームに値が反映するのため, 条件が変わったときは対処すること
        [SerializeField]
        private float value;

        [System.NonSerialized]
        private Graphic graphic;

        [System.NonSerialized]
        private Material material;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (Graphic != null)
            {
                Graphic.SetMaterialDirty();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (material != null)
            {
                DestroyImmediate(material);
                material = null;
            }

            if (Graphic != null)
            {
                Graphic.SetMaterialDirty();
            }
        }

        /// <summary>
        /// Fetched on first access. Unity's bool check on the cached reference also triggers a new
        /// lookup if that component was destroyed.
        /// </summary>
        public Graphic Graphic => graphic ? graphic : (graphic = GetComponent<Graphic>());

        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();

            if (!IsActive() || graphic == null)
            {
                return;
            }

            graphic.SetMaterialDirty();
        }

        private int PropertyNameID => Shader.PropertyToID(propertyName);

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            // Passes the base material through unchanged when this is inactive, when the graphic
            // field was never filled, or when the shader lacks the property.
            if (!IsActive() || graphic == null || !baseMaterial.HasProperty(PropertyNameID))
            {
                return baseMaterial;
            }

            if (material == null)
            {
                material = new Material(baseMaterial)
                {
                    hideFlags = HideFlags.HideAndDontSave
                };
            }

            // Properties are recopied on every call so that changes to the base material reach the
            // copy before the float is applied.
            material.CopyPropertiesFromMaterial(baseMaterial);
            material.SetFloat(PropertyNameID, value);

            return material;
        }
    }
}
