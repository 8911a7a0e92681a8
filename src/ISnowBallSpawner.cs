/*
 * Creates a SnowBall at a position and rotation with a resistance value, and exposes MeltAll.
 */
using UnityEngine;
using UnityEngine.Pool;

namespace Gardador.SBW
{

    public interface ISnowBallSpawner
    {
        SnowBall Spawn(Vector3 pos, Quaternion rotation, float powerOfResistance);

        void MeltAll();
    }

}
