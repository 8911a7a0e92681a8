/*
 * Generates the stage select map players from a first position.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageSelectMapPlayerGenerator
    {
        void GenerateAllPlayers(Vector3 firstPosition);
    }

}
