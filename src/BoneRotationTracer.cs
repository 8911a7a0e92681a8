/*
 * Each frame after animation, this places the object at a fixed distance from center, facing the
 * bone's horizontal direction around center's up axis.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 何かのボーンの回転角の方向を保持
    /// </summary>
    public class BoneRotationTracer : MonoBehaviour
    {
        [SerializeField] private Transform center;
        [SerializeField] private Transform bone;

        [SerializeField] private float distance;
        private void LateUpdate()
        {
            
            // The bone is flattened to center's height; e.g. center (0,0,0), bone (0,1,2) and
            // distance 3 give a +Z facing and position (0,0,3).
            var direction = new Vector3(bone.position.x, center.position.y, bone.position.z)
                            - center.position;
            var rotation= Quaternion.LookRotation(direction, center.up);
            var pos = rotation * new Vector3(0, 0, distance) + center.position;
            transform.SetPositionAndRotation(pos, rotation);
        }
    }
}
