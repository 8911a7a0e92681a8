/*
 * Initializes a component given an enemy GameObject.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyInitializable
    {
        void InitializeEnemy(GameObject enemyObject);
    }
}
