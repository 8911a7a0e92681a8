/*
 * Behaviour-tree action that waits until the enemy faces the detected player, and fails whenever
 * no player is detected.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateWaitFaceToPlayer")]
	public class EnemyRotateWaitFaceToPlayer : ActionBehaviour
	{
		[Inject]
		private IDetectedPlayer detectedPlayer = null;

		[Inject]
		private ILocomotorState locomotorState = null;
		
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			if (detectedPlayer.DetectedPlayer == null) {
				FinishExecute(false);
				return;
			}
			
			// Keeps running while the facing check, given a tolerance of 0.1, returns false.
			if (!locomotorState.IsFaceLookToTarget(detectedPlayer.DetectedPlayer.Position, 0.1f))
			{ return;
			}

			FinishExecute(true);
		}
	}
}
