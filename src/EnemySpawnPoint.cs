using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Scene marker for one enemy spawn. Position and rotation are read live from its transform,
    /// and the wave number starts at 1. It also holds a leader flag and the spawn asset, with the
    /// prefab read through that asset.
    /// </summary>
    public class EnemySpawnPoint : MonoBehaviour
    {
        public Vector3 Position => this.transform.position;
        public Quaternion Rotation => this.transform.rotation;
        public int Wave => this.wave;
        public bool IsLeader => this.isLeader;
        public EnemyBehaviour EnemyBehaviourPrefab => this.spawnObject?.EnemyBehaviourPrefab;
        public EnemySpawnObject SpawnObject => this.spawnObject;

        [SerializeField]
        private int wave = 1;
        [SerializeField]
        private bool isLeader = false;
        [SerializeField]
        private EnemySpawnObject spawnObject;
    }
}
