/*
 * Drives its GameObject's transform from a ballistic context on each physics step. Execute starts
 * the context at the current pose. FixedUpdate feeds the context the fixed delta and the current
 * pose, then applies the pose it returns. Stop drops the context so the transform is left alone.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 弾道制御
    /// </summary>
    public class BallisticMotor : MonoBehaviour, IBallisticMotor
    {
        private IBallisticContext ballisticContext;

        public void Execute(IBallisticContext context)
        {
            ballisticContext = context;
            ballisticContext.Start(transform.position, transform.rotation);
        }

        public void Teleport(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        public void Stop()
        {
            ballisticContext = null;
        }

        private void FixedUpdate()
        {
            if (ballisticContext == null)
            {
                return;
            }

            var result = new BallisticResult();
            // IsCompleted is not read here, so motion continues until Stop is called or Execute
            // replaces the context.
            ballisticContext.Update(ref result, Time.fixedDeltaTime, transform.position, transform.rotation);
            transform.SetPositionAndRotation(result.Position, result.Rotation);
        }
    }
}
