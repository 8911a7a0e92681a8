/*
 * Behaviour tree service that turns the enemy toward a fixed rotation while the node runs, through
 * the injected rotate executer.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyRotateToTargetRotationNode")]
    public class EnemyRotateToRotationNode : Service
    {
        [SerializeField] private FlexibleQuaternion rotation;
        /// <summary>
        /// When false, the executer's own speed applies and the speed field, 90 by default, is
        /// ignored.
        /// </summary>
        [SerializeField] private FlexibleBool overwriteSpeed = new(false);
        [SerializeField] private FlexibleFloat speed = new(90);
        [Inject] IEnemyRotateExecuter rotateExecuter;

        EnemyRotatorDirectRotation rotator = new EnemyRotatorDirectRotation();

        protected override void OnStart()
        {
            rotator.Setup(rotation.value, overwriteSpeed.value, speed.value);
            rotateExecuter.StartRotate(rotator);
        }

        protected override void OnEnd()
        {
            rotateExecuter.StopRotate();
        }
    }
}
