/*
 * Spawns an EnemyGadget from a prefab at a position and rotation under a parent transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyGadgetSpawner
    {
        EnemyGadget SpawnGadget(EnemyGadget prefab, Vector3 position, Quaternion rotation, Transform parent);
    }
}
