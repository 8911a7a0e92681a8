/*
 * Gives the name panel and score colors for a player ID.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerUIColorData
    {
        Color GetNamePanelColor(int playerID);
        Color GetScoreColor(int playerID);
    }
}
