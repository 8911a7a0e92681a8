/*
 * Behaviour-tree action that aims a look rotator at a configured transform and passes it to the
 * rotate executer, succeeding immediately.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateStartToTarget")]
	public class EnemyRotateStartToTarget : ActionBehaviour
	{
		/// <summary>
		/// 回転実行者
		/// </summary>
		[Inject]
		private IEnemyRotateExecuter rotateExecuter = null;
		
		[SerializeField]
		private FlexibleTransform target = null;

		
		/// <summary>
		/// プレイヤーを振り向く角度制御用インスタンス
		/// </summary>
		private EnemyLookRotator rotator = new EnemyLookRotator();


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			var targetTransform = target.value;
			// A null target logs an error and fails the node without starting any rotation.
			if (targetTransform == null)
			{
				Debug.LogError("TargetTransform is null");
				FinishExecute(false);
				return;
			}
			
			//振り向き着用に再設定
			rotator.SetLookTarget(targetTransform);

			//回転開始
			rotateExecuter.StartRotate(rotator);

			// Success is reported as soon as the rotation is requested, not when the facing is
			// reached.
			FinishExecute(true);
		}
	}
}
