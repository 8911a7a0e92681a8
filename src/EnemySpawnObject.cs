using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Asset, made from the Create menu, that names the enemy prefab to spawn; spawn points and the
    /// death-penalty spawner refer to it.
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/Ingame/Stage/EnemySpawnObject")]
    public class EnemySpawnObject : ScriptableObject
    {
        [SerializeField]
        private EnemyBehaviour enemyBehaviourPrefab = default;

        public EnemyBehaviour EnemyBehaviourPrefab => this.enemyBehaviourPrefab;
    }
}
