/*
 * Behaviour-tree action that keeps running until the enemy's rotation is within a configurable
 * angle of a target rotation.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateWaitFaceToRotation")]
	public class EnemyRotateWaitFaceToRotation : ActionBehaviour
	{
		[Inject]
		private ILocomotorState locomotorState = null;

		[SerializeField]
		private FlexibleQuaternion rotation = null;

		[SerializeField]
		private FlexibleFloat angle = new FlexibleFloat(0.1f);


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Quaternion.Angle returns degrees, so the default threshold is 0.1 degrees; with a
			// strict less-than, a threshold of 0 never succeeds.
			if (Quaternion.Angle(rotation.value, locomotorState.Rotation) < angle.value)
			{ FinishExecute(true);
			}
		}
	}
}
