/*
 * Base for moving platforms that carries players standing on top along with the rigidbody. OnEnter
 * and OnExit of the top trigger keep a duplicate-free list of player controllers. Each FixedUpdate
 * moves every listed player by the body's linear motion plus its rotation about the center of
 * mass. Subclasses must call base.Start to get the tracking and base.FixedUpdate for the carrying.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    public abstract class PlatformGimmick : MonoBehaviour
    {
        [SerializeField]
        protected Rigidbody body;

        [SerializeField]
        protected TriggerEventObserver topTriggerEvent;

        private List<PlayerCharacterController> motors = new List<PlayerCharacterController>();

        protected virtual void Start()
        {
            // プレイヤーがギミックの天井部分に乗った場合を通知する
            topTriggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    // Players without a PlayerCharacterController are skipped.
                    var motor = other.gameObject.GetComponent<PlayerCharacterController>();
                    if(motor == null)
                    {
                        return;
                    }

                    if(motors.Contains(motor) == false) 
                    {
                        motors.Add(motor);
                    }
                });
            topTriggerEvent.OnExit
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    var motor = other.gameObject.GetComponent<PlayerCharacterController>();
                    if(motor == null)
                    {
                        return;
                    }

                    if(motors.Contains(motor) == true) 
                    {
                        motors.Remove(motor);
                    }
                });
        }

        protected virtual void FixedUpdate()
        {
            var rigidBodyVelocity = body.velocity;
            foreach (var motor in motors)
            {
                var startPosition = motor.transform.position;
                // Linear part: velocity (0, 1, 0) at a 0.02 step moves the rider up 0.02.
                var nextPosition = startPosition + rigidBodyVelocity * Time.fixedDeltaTime;

                if(body.angularVelocity != Vector3.zero)
                {
                    var rigidBodyTransform = body.transform;
                    // Rotational part: the rider's offset from the world center of mass is turned
                    // by this step's rotation, and the change in position is added.
                    var rigidbodyCur = rigidBodyTransform.TransformPoint(body.centerOfMass);
                    var diffCameraPosAndCubeCur = startPosition - rigidbodyCur;
                    // Euler of the angular velocity times the step treats it as one small
                    // rotation.
                    var minusRot = Quaternion.Euler((body.angularVelocity * Mathf.Rad2Deg)* Time.fixedDeltaTime);
                    var overwriteNewPos = rigidbodyCur + minusRot * diffCameraPosAndCubeCur - startPosition;

                    nextPosition += overwriteNewPos;
                }

                motor.SetPosition(nextPosition);
            }
        }
    }
}
