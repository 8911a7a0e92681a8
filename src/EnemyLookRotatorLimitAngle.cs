/*
 * Follows a look target by yaw only, but never turns further from a base transform's forward than
 * a min/max angle range. One Setup overload takes these values directly; the other reads the base
 * and the limits from a stage object's limiter component. Either must run before RotateUpdate.
 */
using UnityEngine;
namespace Gardador.SBW
{
    /// <summary>
    /// 角度制限つきの向き追従
    /// </summary>
    public class EnemyLookRotatorLimitAngle : IEnemyRotator
    {
        Transform positionBase;
        Transform lookTarget;

        float minAngle = -90;
        float maxAngle = -90;

        public void Setup(Transform positionBase, Transform lookTarget, float minAngle, float maxAngle)
        {
            this.lookTarget = lookTarget;
            this.positionBase = positionBase;
            this.minAngle = minAngle;
            this.maxAngle = maxAngle;
        }

        public void Setup(EnemyStageObjectReference stageObjectReference, Transform lookTarget)
        {
            this.lookTarget = lookTarget;

            var obj = stageObjectReference.StageObject;
            positionBase = obj.transform;
            var angleLimiter = obj.GetComponent<EnemyStageObjectAngleLimiter>();
            this.minAngle = angleLimiter.MinAngle;
            this.maxAngle = angleLimiter.MaxAngle;
        }

        public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, float rotationSpeed)
        {
            // Both vectors are flattened onto the horizontal plane so height differences don't
            // affect the yaw angle.
            var look = lookTarget.position - positionBase.position;
            look.y = 0;

            var forward = positionBase.rotation * Vector3.forward;
            forward.y = 0;

            float angle = Vector3.SignedAngle(forward, look, Vector3.up);

            // The signed yaw is clamped, then applied on top of the base rotation; with limits -60
            // and 60 and a target 120 degrees off, the goal is 60 degrees off the base forward.
            var targetRot = Quaternion.AngleAxis(Mathf.Clamp(angle, minAngle, maxAngle), Vector3.up) * positionBase.rotation;

            return Quaternion.RotateTowards(
                currentRotation,
                targetRot,
                deltaTime * rotationSpeed
            );
        }
    }
}
