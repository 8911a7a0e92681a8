/*
 * Draws a line from a center along a direction, with a width defaulting to 0.5, and returns a bool
 * result.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定方向に線越しに地面が見えそうな場合のみラインを描く機能
    /// </summary>
    public interface IDirectionalPredictionLineDrawer
    {
        bool Draw(Vector3 center, Vector3 direction, float width = 0.5f);
    }
}
