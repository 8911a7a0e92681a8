/*
 * Sends a path request from this object's position to the target's position through the assigned
 * RichPathTracer. It runs when called or from the component's context menu in the editor. Both
 * serialized references must be set.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// RichPathの目的地をターゲットの座標に設定する
    /// </summary>
    public class RichPathDestinationSetter : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.Transform target;

        [SerializeField]
        private RichPathTracer pathTracer;

        /// <summary>
        /// 目的地を更新する
        /// </summary>
        [ContextMenu("ApplyDestination")]
        public void ApplyDestination()
        {
            pathTracer.UpdatePath(transform.position, target.position);
        }
    }
}
