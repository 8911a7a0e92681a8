/*
 * Snaps the object's height to the ground below it with a downward ray in its own scene's physics.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class GroundFitPlacer : MonoBehaviour
    {
        [SerializeField]
        private LayerMask groundMask = ~0;

        private void FitGroundY()
        {
            // The ray starts 10 units above the object and reaches 50 units down, so it finds
            // ground from 10 above to 40 below. When nothing is hit, the position stays unchanged.
            Vector3 raycastInitPos = Vector3.up * 10f;

            if (gameObject.scene.GetPhysicsScene().Raycast(transform.position + raycastInitPos, Vector3.down, out RaycastHit hitData, 50f, groundMask, QueryTriggerInteraction.Ignore))
            {
                transform.position = new Vector3(transform.position.x, hitData.point.y, transform.position.z);
            }
        }
    }
}
