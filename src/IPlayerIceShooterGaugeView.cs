/*
 * Adds gauges keyed by an integer id, each following a target on a canvas, and removes them by
 * that id.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerIceShooterGaugeView
    {
        void Add(int id, Transform target, IPlayerIceShooter playerIceShooter,Canvas canvas);
        void Remove(int id);
    }
}
