/*
 * Draws a two-point prediction line through the base drawer, from center to center plus direction.
 * The direction's length therefore sets the line's length.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class DirectionalPredictionLineDrawer : PredictionLineDrawer, IDirectionalPredictionLineDrawer
    {
        public bool Draw(Vector3 center, Vector3 direction, float width = 0.5f)
        {
            var points = new[]
            {
                center,
                center + direction
            };
            return this.Draw(points, width);
        }
    }
}
