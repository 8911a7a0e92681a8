/*
 * Behaviour-tree action that makes the given occupier take the given occupiable target, then
 * succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	/// <summary>
	/// 占領
	/// </summary>
	public class EnemyOccupy : ActionBehaviour
	{
		/// <summary>
		/// 占領者
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyStageObjectOccupier> occupier = null;
		
		/// <summary>
		/// 占領対象
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyOccupiable> occupiable = null;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// If either input is null, the error is logged and the method returns without
			// finishing, so the node stays running and checks both inputs again on the next
			// execute.
			var oc = occupier.value;
			if (oc == null) {
				Debug.LogError("occupierがNull " + gameObject.name);
				return;
			}
			
			var preSummonEnemy = occupiable.value;
			if (preSummonEnemy == null) {
				Debug.LogError("占領対象がNULL");
				return;
			}
			
			//占領する
			oc.SetOccupy(preSummonEnemy);
			FinishExecute(true);
		}
	}
}
