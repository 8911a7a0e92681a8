/*
 * Shifts the main texture of the Graphic on the same object by an offset, by handing the Graphic a
 * modified copy of its material. It works in edit mode as well as play mode. The Offset setter,
 * enabling and animation changes mark the material dirty, which makes the Graphic ask
 * GetModifiedMaterial again. Disabling destroys the copy, so the Graphic falls back to its own
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// UIオフセット処理
    /// </summary>
    [RequireComponent(typeof(Graphic)), ExecuteAlways, DisallowMultipleComponent]
    public class UIOffset : UnityEngine.EventSystems.UIBehaviour, IMaterialModifier
    {
        private static readonly int mainTexPropertyId = Shader.PropertyToID("_MainTex");

        [SerializeField]
        private Vector2 offset;

        private Graphic graphic;
        /// <summary>対象のGraphic</summary>
        public Graphic Graphic
        {
            get
            {
                // Caches the Graphic on first use; RequireComponent guarantees one on this object.
                return this.graphic ? this.graphic : this.graphic = this.GetComponent<Graphic>();
            }
        }

        /// <summary>オフセット値</summary>
        public Vector2 Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
                if (!this.IsActive() || this.Graphic == null) { return; }
                this.Graphic.SetMaterialDirty();
            }
        }

        private Material offsetMaterial;

        /// <summary>
        /// マテリアルを加工して返す
        /// </summary>
        /// <param name="baseMaterial">加工元マテリアル</param>
        /// <returns>加工済みマテリアル</returns>
        public Material GetModifiedMaterial(Material baseMaterial)
        {
            // An inactive component, or a material without a _MainTex property, passes the base
            // material through unchanged.
            if (!this.IsActive()
                || this.graphic == null
                || !baseMaterial.HasProperty(mainTexPropertyId)) { return baseMaterial; }
            // One copy is made on first need and reused. HideAndDontSave keeps it out of the
            // hierarchy and out of saved scenes, so this component owns it and must destroy it.
            if (this.offsetMaterial == null)
            {
                this.offsetMaterial = new Material(baseMaterial);
                this.offsetMaterial.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
            }
            // Properties are copied again on every call, so changes to the base material reach the
            // copy. An offset of (0.5, 0) then shifts the texture by half its width.
            this.offsetMaterial.CopyPropertiesFromMaterial(baseMaterial);
            this.offsetMaterial.SetTextureOffset(mainTexPropertyId, this.offset);
            return this.offsetMaterial;
        }

        /// <summary>
        /// enabled時に呼ばれるやつ
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (this.Graphic == null) { return; }
            this.graphic.SetMaterialDirty();
        }

        /// <summary>
        /// disabled時に呼ばれるやつ
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (this.offsetMaterial != null)
            {
                // DestroyImmediate is used because the component also runs in edit mode, where
                // Destroy is not allowed.
                DestroyImmediate(this.offsetMaterial);
            }
            this.offsetMaterial = null;
            if (Graphic != null)
            {
                this.graphic.SetMaterialDirty();
            }
        }

        /// <summary>
        /// アニメーションで加工された際に呼ばれるやつ
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
            if (!this.IsActive() || this.Graphic == null) { return; }
            this.Graphic.SetMaterialDirty();
        }
    }
}
