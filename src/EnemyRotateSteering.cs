/*
 * Behaviour-tree action that starts a continuous yaw spin. The configured angle is used as degrees
 * per second around the enemy's local up axis, and the node succeeds right after passing the
 * rotator to the executer.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateSteering")]
	public class EnemyRotateSteering : ActionBehaviour
	{
		/// <summary>
		/// 角度(y)
		/// </summary>
		[SerializeField]
		private FlexibleFloat angle = null;

		[Inject]
		private IEnemyRotateExecuter rotatorExecuter = null;


		private EnemyRotateSteering.EnemyStartingRotator rotator = new EnemyRotateSteering.EnemyStartingRotator();

		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			rotator.Start(angle.value);

			//回転指示
			rotatorExecuter.StartRotate(rotator);
		}
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			FinishExecute(true);
		}

		public class EnemyStartingRotator : IEnemyRotator
		{
			//角速度
			private float angleVelocity;

			public void Start(float angleVelocity)
			{
				this.angleVelocity = angleVelocity;
			}

			public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, 
				float rotationSpeed)
			{
				// Ignores rotationSpeed. For example, an angle of 90 with a deltaTime of 0.02
				// turns 1.8 degrees per step, and a negative angle spins the other way.
				return currentRotation * Quaternion.AngleAxis(angleVelocity * deltaTime, Vector3.up);
			}
		}
	}
}
