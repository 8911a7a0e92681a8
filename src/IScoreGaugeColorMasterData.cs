/*
 * Looks up a gauge color and a text color for a given player ID.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IScoreGaugeColorMasterData
    {
        Color FindGaugeColor(int playerId);
        Color FindTextColor(int playerId);
    }

}
