/*
 * Pops up a score for a player at a world position.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldScorePopUpper
    {
        void PopUp(Vector3 worldPosition, int score, int playerID);
    }
}
