/*
 * Asset naming one gadget prefab. The gadget pool keys its pools by this asset, so each asset gets
 * its own pool.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// EnemyGadget の スポーン管理オブジェクト
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/Enemy/EnemyGadgetSpawnObject")]
    public class EnemyGadgetSpawnObject : ScriptableObject
    {
        [SerializeField]
        private EnemyGadget enemyGadgetPrefab;

        public EnemyGadget EnemyGadgetPrefab => enemyGadgetPrefab;
    }
}
