/*
 * A holdable that can be aimed: its gravity, aim and damage circle radii, and two kicks that each
 * take a force.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IAimable : IHoldable
    {
        Vector3 Gravity { get; }

        float AimRadius { get; }

        float DamageCircleRadius { get; }

        void AimKick(Vector3 force);

        void UpperKick(Vector3 force);
    }
}
