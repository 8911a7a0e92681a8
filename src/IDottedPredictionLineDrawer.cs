/*
 * Draws a dashed line through an array of positions, with a width defaulting to 0.5, and returns a
 * bool.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 始点と終点に視認距離がある破線を描く機能
    /// </summary>
    public interface IDottedPredictionLineDrawer
    {
        bool Draw(Vector3[] positions, float width = 0.5f);
    }
}
