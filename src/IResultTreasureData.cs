/*
 * Exposes the ItemData of a treasure shown in the results.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IResultTreasureData
    {
        ItemData ItemData { get; }
    }

}
