using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// パスに沿って移動
	/// </summary>
	[AddComponentMenu("")]
	public class EnemyMovePathTraceBase : ActionBehaviour, IEnemyAgentNavigator
	{
		/// <summary>
		/// 移動ステータスの実行者
		/// </summary>
		[Inject]
		private IEnemyAgentNavigationExecuter navigationExecuter = null;

		/// <summary>
		/// 軌跡ナビゲーター
		/// </summary>
		[Inject]
		protected IPathTracer pathTracer = null;

		/// <summary>
		/// 軌跡ナビゲーションの計算結果
		/// </summary>
		protected PathTracerResult pathTracerResult;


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
			//移動開始
			navigationExecuter.StartNavigation(this);
			
			//ツリー終了
			FinishExecute(true);
		}

		/// <summary>
		/// ナビゲーション：移動開始
		/// </summary>
		public virtual void NavigationStart(ILocomotorAgent agent)
		{
		}

		/// <summary>
		/// ナビゲーション：更新
		/// </summary>
		public virtual void NavigationUpdate(ILocomotorAgent agent)
		{
		}

		/// <summary>
		/// ナビゲーション：終了
		/// </summary>
		public virtual void NavigationFinalize(ILocomotorAgent agent)
		{
		}

		/// <summary>
		/// ナビゲーション：更新前
		/// </summary>
		public virtual void BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
		{
			//軌跡計算
			pathTracer.MovementUpdate(out pathTracerResult, deltaTime, agent.Position, agent.Rotation);
		}

		/// <summary>
		/// ナビゲーション：速度更新
		/// </summary>
		public virtual Vector3 NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
		{
			//移動速度を受け取る
			var velocity = pathTracerResult.Velocity;
			
			//空中ではY座標を修正
			if (!agent.Grounded)
			{
				// While airborne the vertical speed comes from the agent's own velocity rather
				// than the path, so gravity keeps accumulating across frames.
				velocity.y = currentVelocity.y;
			}
			
			//空中にいたら重力をかける
			velocity = agent.ApplyGravity(deltaTime, velocity);
			
			// Velocity depends on pathTracerResult, which BeforeCharacterUpdate must fill first in
			// the same frame.
			return velocity;
		}

		/// <summary>
		/// ナビゲーション：角度更新
		/// </summary>
		public virtual Quaternion NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
		{
			// Rotation also comes from the result computed in BeforeCharacterUpdate.
			return pathTracerResult.Rotation;
		}

		/// <summary>
		/// ナビゲーション：移動完了チェック
		/// </summary>
		public virtual bool NavigationCompleted(ILocomotorAgent agent)
		{
			// Subclasses may override this to latch arrival instead of asking the tracer every
			// frame.
			return pathTracer.HasArrived();
		}
	}
}
