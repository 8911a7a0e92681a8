/*
 * Multiplies the tiling of three shader textures by the object's world X scale divided by 10. The
 * new values go into a MaterialPropertyBlock, so the shared material stays unchanged for other
 * renderers that use it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class WaterLevelScaler : MonoBehaviour
    {
        [SerializeField]
        MeshRenderer meshRenderer;

        static readonly float UnitScale = 10.0f;
        static readonly string Shape1TexPropertyName = "_MainTex_ST";
        static readonly string Shape2TexPropertyName = "_Shape2Tex_ST";
        static readonly string DistortionTexPropertyName = "_DistortTex_ST";

        MaterialPropertyBlock propertyBlock;

        // Start is called before the first frame update
        void Start()
        {
            if (meshRenderer == null)
            {
                return;
            }
            //今回は拡大率手動でやります
            Vector3 scaling = transform.lossyScale;
            // Example: lossyScale.x 30 gives 3, so a tiling of (1, 1) becomes (3, 3); both tiling
            // axes use the X scale, and the offsets in z and w are kept.
            float xScaling = scaling.x / UnitScale;

            //Shape1
            Material raw = meshRenderer.sharedMaterial;

            Vector4 shape1Tex = raw.GetVector(Shape1TexPropertyName);
            shape1Tex.x *= xScaling;
            shape1Tex.y *= xScaling;

            //Shape2
            Vector4 shape2Tex = raw.GetVector(Shape2TexPropertyName);
            shape2Tex.x *= xScaling;
            shape2Tex.y *= xScaling;

            //Distortion
            Vector4 distortionTex = raw.GetVector(DistortionTexPropertyName);
            distortionTex.x *= xScaling;
            distortionTex.y *= xScaling;

            //MaterialPropertyBlockにて書き換え
            propertyBlock = new MaterialPropertyBlock();
            // Reads any existing block first, so other overrides on this renderer survive the
            // three writes.
            meshRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetVector(Shape1TexPropertyName, shape1Tex);
            propertyBlock.SetVector(Shape2TexPropertyName, shape2Tex);
            propertyBlock.SetVector(DistortionTexPropertyName, distortionTex);
            meshRenderer.SetPropertyBlock(propertyBlock);
        }
    }
}
