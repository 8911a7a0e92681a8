/*
 * Behaviour-tree action that tells the injected rotate executer to stop rotating when the node
 * starts, then succeeds on its first execute.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyRotateStop")]
	public class EnemyRotateStop : ActionBehaviour
	{
		/// <summary>
		/// 回転実行者
		/// </summary>
		[Inject]
		private IEnemyRotateExecuter rotator = null;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			//回転停止
			rotator.StopRotate();
		}
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			FinishExecute(true);
		}
	}
}
