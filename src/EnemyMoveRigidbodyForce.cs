using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 力積移動
	/// 剛体のあるエネミー用
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveRigidbodyForce")]
	public class EnemyMoveRigidbodyForce : ActionBehaviour
	{
		/// <summary>
		/// Force movement goes straight to the agent and does not pass through the navigation
		/// executer.
		/// </summary>
		[Inject]
		private ILocomotorAgent agent = null;

		/// <summary>
		/// 力積
		/// </summary>
		[SerializeField]
		private FlexibleVector3 force = null;

		/// <summary>
		/// コライダーを有効で開始する
		/// </summary>
		[SerializeField]
		private bool enabledBodyCollider = true;

		/// <summary>
		/// 速度制限を有効で開始する
		/// </summary>
		[SerializeField]
		private bool enabledSpeedLimit = true;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			// Force and flags are read once when the node starts; the node finishes immediately
			// and does not wait for the motion.
			agent.RigidbodyForceMoveStart(force.value, enabledBodyCollider, enabledSpeedLimit);
		}
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Completes at once; use a grounded or airborne wait to follow the result.
			FinishExecute(true);
		}
	}
}
