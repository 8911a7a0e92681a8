/*
 * Behaviour-tree action that keeps running until the injected navigation executer reports the
 * current navigation complete, then succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 移動終了待ち
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveWait")]
	public class EnemyMoveWait : ActionBehaviour
	{
		[Inject]
		private IEnemyAgentNavigationExecuter navigationExecuter = null;
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Polled on every execute, with no timeout or failure path.
			if (navigationExecuter.NavigationCompleted())
			{ FinishExecute(true);
			}
		}
	}
}
