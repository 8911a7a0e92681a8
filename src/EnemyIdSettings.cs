/*
 * Holds an enemy's ID, set in the Inspector and exposed read-only.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     エネミーのIDを設定する所です
    /// </summary>
    public class EnemyIdSettings : MonoBehaviour
    {
        [SerializeField] EnemyID id = default;

        public EnemyID ID => id;
    }
}
