/*
 * Behaviour-tree action that, in OnStart, points a look rotator at the detected player's transform
 * and passes it to the rotate executer. OnExecute then succeeds or fails depending on whether a
 * player is detected at that moment.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateStartPlayer")]
	public class EnemyRotateStartPlayer : ActionBehaviour
	{
		/// <summary>
		/// 回転実行者
		/// </summary>
		[Inject]
		private IEnemyRotateExecuter rotatorExecuter = null;
		
		[Inject]
		private IDetectedPlayer detectedPlayer = null;

		
		/// <summary>
		/// プレイヤーを振り向く角度制御用インスタンス
		/// </summary>
		private EnemyLookRotator rotator = new EnemyLookRotator();

		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			var detected = detectedPlayer.DetectedPlayer;
			// With no player detected, no rotation is started, and OnExecute fails if the player
			// is still missing when it runs.
			if (detected == null)
			{
				Debug.Log("RotateStartPlayer Player Not Detected");
				return;
			}
			
			//振り向き着用に再設定
			rotator.SetLookTarget(detected.Transform);

			//回転開始
			rotatorExecuter.StartRotate(rotator);
		}

		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			if (detectedPlayer.DetectedPlayer == null)
			{
				FinishExecute(false);
				return;
			}
			
			FinishExecute(true);
		}
	}
}
