/*
 * Behaviour-tree action that keeps running until the locomotor state reports the enemy is
 * grounded, then succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 地面につくまで待つ
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveWaitGrounded")]
	public class EnemyMoveWaitGrounded : ActionBehaviour
	{
		[Inject]
		private ILocomotorState agent = null;

		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Checked on every execute, with no timeout or failure path.
			if (agent.Grounded)
			{
				FinishExecute(true);
			}
		}
	}
}
