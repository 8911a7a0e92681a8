/*
 * Adds setting the color of a stage map part.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageMapPartsSetter : IStageMapParts
    {
        void SetColor(Color color);
    }

}
