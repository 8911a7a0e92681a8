/*
 * Looks up the Sprite for a world and stage number.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageImageMasterData
    {
        Sprite FindSprite(int world, int stage);
    }

}
