/*
 * Behaviour-tree action that invokes the event on the serialized stage object reference and
 * immediately succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	/// <summary>
	/// ステージイベント実行
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyStageEventInvoke")]
	public class EnemyStageEventInvoke : ActionBehaviour
	{
		/// <summary>
		/// ステージオブジェクト参照
		/// </summary>
		[SerializeField]
		private EnemyStageObjectReference reference = null;

		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// The event fires again each time the node executes.
			reference.InvokeEvent();
			FinishExecute(true);
		}
	}
}
