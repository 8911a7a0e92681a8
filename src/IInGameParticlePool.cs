using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// パーティクルをプールして生成するインターフェース
    /// </summary>
    internal interface IInGameParticlePool
    {
        /// <summary>
        /// Particle Pool
        /// </summary>
        void Spawn(ParticlePlayerSpawnObject spawnObject, Vector3 position, Quaternion rotation);
    }
}
