using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Immutable value describing an explosion push: its center, an upward modifier and a
    /// horizontal strength. The explosion damage kinds carry one, fixed at construction.
    /// </summary>
    public readonly struct ExplosionForce
    {
        public Vector3 Center { get; }
        public float UpwardModifier { get; }
        public float HorizontalForce { get; }

        public ExplosionForce(Vector3 center, float upwardModifier, float horizontalForce)
        {
            this.Center = center;
            this.UpwardModifier = upwardModifier;
            this.HorizontalForce = horizontalForce;
        }
    }
}
