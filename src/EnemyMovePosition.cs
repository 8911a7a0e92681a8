using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 指定座標に移動
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMovePosition")]
	public class EnemyMovePosition : EnemyMovePathTraceBase
	{
		/// <summary>
		/// 目的地 (座標)
		/// </summary>
		[SerializeField]
		private FlexibleVector3 position = null;
		

		/// <summary>
		/// 移動ステータスの実行者
		/// </summary>
		[Inject]
		private IEnemyAgentNavigationExecuter navigationExecuter = null;

		/// <summary>
		/// 移動到着フラグ
		/// </summary>
		private bool hasArrived = false;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
		}
		
		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			//変数初期化
			hasArrived = false;

			// Reset the flag before the base starts navigation, so the new move does not report
			// arrival left over from the previous one.
			base.OnExecute();
		}

		/// <summary>
		/// ナビゲーション：移動開始
		/// </summary>
		public override void NavigationStart(ILocomotorAgent agent)
		{
			// The path is rebuilt from the agent's position at the moment navigation starts, not
			// when the node ran.
			pathTracer.UpdatePath(agent.Position, position.value);
		}

		/// <summary>
		/// ナビゲーション：更新
		/// </summary>
		public override void NavigationUpdate(ILocomotorAgent agent)
		{
			// Once arrival is latched it stays true, even if the tracer later reports otherwise.
			if (hasArrived) { return; }

			//配置チェック
			if (pathTracer.HasArrived()) 
			{ hasArrived = true;
			}

			// The base update is empty, so this call only matters if the base gains behaviour.
			base.NavigationUpdate(agent);
		}


		/// <summary>
		/// ナビゲーション：移動完了チェック
		/// </summary>
		public override bool NavigationCompleted(ILocomotorAgent agent)
		{
			return hasArrived;
		}
	}
}
