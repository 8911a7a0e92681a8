/*
 * Behaviour-tree action that makes the enemy turn to match another transform's rotation. A nested
 * rotator reads that rotation live on each step, and the node succeeds immediately.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateStartToTransformRotation")]
	public class EnemyRotateStartToTransformRotation : ActionBehaviour
	{
		/// <summary>
		/// 回転実行者
		/// </summary>
		[Inject]
		private IEnemyRotateExecuter rotateExecuter = null;
		
		/// <summary>
		/// 対象トランスフォーム
		/// </summary>
		[SerializeField]
		private FlexibleTransform target = null;


		/// <summary>
		/// Transformへの回転制御用インスタンス
		/// </summary>
		private EnemyRotateStartToTransformRotation.Rotator rotator = 
			new EnemyRotateStartToTransformRotation.Rotator();


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			rotator.SetGoal(target.value);
			rotateExecuter.StartRotate(rotator);

			FinishExecute(true);
		}

		/// <summary>
		/// 対象の向きに向く回転命令
		/// </summary>
		private class Rotator : IEnemyRotator
		{
			/// <summary>
			/// Only a reference is kept, so if the target rotates later, the goal moves with it
			/// while the turn continues.
			/// </summary>
			private Transform target;

			public void SetGoal(Transform target)
			{
				this.target = target;
			}

			public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, float rotationSpeed)
			{
				// A null or destroyed target leaves the rotation unchanged instead of failing,
				// because Unity's overloaded null check also covers destroyed objects.
				if (target == null) { return currentRotation; }
				return Quaternion.RotateTowards(currentRotation, target.rotation, deltaTime * rotationSpeed);
			}
		}
	}
}
