/*
 * Behaviour-tree action that sets the serialized status id on this enemy's injected status setter
 * to the configured enabled value, then succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyStatusSet")]
	public class EnemyStatusSet : ActionBehaviour
	{
		[SerializeField]
		private EnemyStatusId statusId = null;

		[SerializeField]
		private FlexibleBool statusEnabled = null;

		[Inject]
		private IEnemyStatusSetter setter = null;

		protected override void OnExecute()
		{
			setter.SetEnable(statusId, statusEnabled.value);
			FinishExecute(true);
		}
	}
}
