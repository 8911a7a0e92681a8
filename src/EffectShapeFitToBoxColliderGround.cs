/*
 * Each frame matches a particle system's shape footprint to a box collider on the horizontal
 * plane. The shape's X and Z position and scale come from the box center and size, while Y keeps
 * whatever the shape already had.
 */
using UnityEngine;

namespace Gardador.SBW {
    public class EffectShapeFitToBoxColliderGround : MonoBehaviour {
        [SerializeField]
        private ParticleSystem particle = null;

        [SerializeField]
        private BoxCollider boxCollider = null;

        [SerializeField]
        private bool groundEffect = false;

        private void Start() {
        }

        private void Update()
        {
            if (particle == null || boxCollider == null)
                return;

            // The shape module is a handle onto the particle system, so setting its properties
            // takes effect without assigning it back.
            var shape = particle.shape;
            var boxSize = boxCollider.size;
            var boxPosition = boxCollider.center;
            var currentPosition = shape.position;
            var currentScale = shape.scale;

            shape.position = new Vector3(boxPosition.x, currentPosition.y, boxPosition.z);
            shape.scale = new Vector3(boxSize.x, currentScale.y, boxSize.z);
        }
    }

}
