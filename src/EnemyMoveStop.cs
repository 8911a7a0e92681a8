/*
 * Behaviour-tree action that, as its node starts, tells the injected locomotor agent to stop all
 * locomotion behaviour, then reports success on its first execute.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 移動を停止
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveStop")]
	public class EnemyMoveStop : ActionBehaviour
	{
		[Inject]
		private ILocomotorAgent agent = null;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			//ステータスの移動全停止
			agent.StopAllLocomotionBehavior();
		}
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// The stop request was already issued in OnStart.
			FinishExecute(true);
		}
	}
}
