/*
 * Behaviour-tree action that starts the enemy turning toward a fixed configured rotation. It
 * stores the goal in a nested rotator, passes that rotator to the rotate executer and succeeds at
 * once, without waiting for the turn to end.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateStartToQuaternion")]
	public class EnemyRotateStartToQuaternion : ActionBehaviour
	{
		/// <summary>
		/// 回転実行者
		/// </summary>
		[Inject]
		private IEnemyRotateExecuter rotateExecuter = null;
		
		/// <summary>
		/// 角度
		/// </summary>
		[SerializeField]
		private FlexibleQuaternion rotation = null;
		

		/// <summary>
		/// Transformへの回転制御用インスタンス
		/// </summary>
		private EnemyRotateStartToQuaternion.Rotator rotator = 
			new EnemyRotateStartToQuaternion.Rotator();


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			rotator.SetGoal(rotation.value);
			rotateExecuter.StartRotate(rotator);

			FinishExecute(true);
		}

		/// <summary>
		/// 対象の向きに向く回転命令
		/// </summary>
		private class Rotator : IEnemyRotator
		{
			private Quaternion goalRotation;

			public void SetGoal(Quaternion rotation)
			{
				goalRotation = rotation;
			}

			public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, float rotationSpeed)
			{
				// Turns by at most deltaTime * rotationSpeed degrees per step and never
				// overshoots; for example, a speed of 90 with a deltaTime of 0.1 allows 9 degrees
				// per update.
				return Quaternion.RotateTowards(currentRotation, goalRotation, deltaTime * rotationSpeed);
			}
		}
	}
}
