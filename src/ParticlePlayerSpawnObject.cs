/*
 * Asset that holds the particle effect prefab to spawn, created from the editor's asset menu and
 * used to pick the pool when spawning.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/Ingame/ParticlePlayerSpawnObject")]
    public class ParticlePlayerSpawnObject : ScriptableObject
    {
        [SerializeField]
        private ParticlePlayer particlePlayerPrefab = default;

        public ParticlePlayer ParticlePlayerPrefab => particlePlayerPrefab;
    }
}
