/*
 * Exposes an accessory's skinned mesh renderers and an Inspector-set parts visibility flag; SetUp
 * refills the renderer array from this object and its children.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 装備アクセサリー
    /// </summary>
    public class EquipmentAccessory : MonoBehaviour
    {
        [SerializeField]
        private SkinnedMeshRenderer[] meshRenderers;

        [SerializeField]
        private bool isPartsMeshVisible;

        public SkinnedMeshRenderer[] MeshRenderers => meshRenderers;

        public bool IsPartsMeshVisible => isPartsMeshVisible;

        private void SetUp()
        {
            meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        }
    }
}
