/*
 * Behaviour-tree action that keeps running until the locomotor state reports the enemy is no
 * longer grounded, then succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 地面から離れるまで待つ
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveWaitAirborne")]
	public class EnemyMoveWaitAirborne : ActionBehaviour
	{
		[Inject]
		private ILocomotorState agent = null;

		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Checked on every execute, with no timeout or failure path.
			if (!agent.Grounded)
			{
				FinishExecute(true);
			}
		}
	}
}
