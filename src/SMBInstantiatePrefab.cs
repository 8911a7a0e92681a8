/*
 * Creates the serialized prefab as a child of the animator's object when its state is entered.
 * Unless isExitDestroy is turned off, it destroys that instance when the state is left. Only the
 * latest instance is remembered, so with destroying off each entry replaces the reference and
 * earlier instances remain.
 */
using UnityEngine;

namespace Gardador.SBW {
    public class SMBInstantiatePrefab : StateMachineBehaviour
    {
        [SerializeField]
        private bool isExitDestroy = true;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private Vector3 offsetPosition;

        private GameObject instancedObject;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (prefab == null)
            {
                return;
            }

            //ワールドスケールを掛ける
            var scale = animator.transform.lossyScale;
            // The offset is scaled by world scale once and applied in world space.
            var offset = Vector3.Scale( offsetPosition, scale );

            instancedObject = Instantiate(prefab, animator.transform);
            // For example, offsetPosition (0, 1, 2) with lossyScale (2, 2, 2) becomes (0, 2, 4),
            // which is rotated by the animator's rotation and added to its position.
            instancedObject.transform.position = animator.transform.position + animator.transform.rotation * offset;
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (isExitDestroy == false)
            {
                return;
            }

            if (instancedObject != null)
            {
                //Addressableを破棄する場合はReleaseにする
                Destroy(instancedObject);
                instancedObject = null;
            }
        }

    }
}
