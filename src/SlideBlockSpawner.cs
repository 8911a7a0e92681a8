/*
 * Spawns the chosen slide block prefab once at start, at this spawner's position and rotation.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SlideBlockSpawner : MonoBehaviour
    {
        public enum SpawnBlockType
        {
            None,
            Small,
            Big
        }

        [SerializeField] private SpawnBlockType spawnBlockType;
        [SerializeField] private SlideBlock smallBlockPrefab;
        [SerializeField] private SlideBlock bigBlockPrefab;
        [SerializeField] private PrefabMeshDrawer prefabDrawer;

        private void Start()
        {
            var prefab = GetPrefab(spawnBlockType);

            if (prefab != null)
            {
                // Parenting to transform.parent places the block beside the spawner rather than
                // under it.
                Instantiate(prefab, transform.position, transform.rotation, transform.parent);
            }
        }

        private SlideBlock GetPrefab(SpawnBlockType blockType)
        {
            // None, or any other value, yields null, and Start then spawns nothing.
            var prefab = blockType switch
            {
                SpawnBlockType.Small => smallBlockPrefab,
                SpawnBlockType.Big => bigBlockPrefab,
                _ => null
            };

            return prefab;
        }


        private void OnValidate()
        {
        }

        private void SetPrefab()
        {
        }
    }
}
