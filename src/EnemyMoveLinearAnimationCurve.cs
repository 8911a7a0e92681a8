using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 直線移動
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyMoveLinearAnimation")]
	public class EnemyMoveLinearAnimationCurve : ActionBehaviour, IEnemyAgentNavigator
	{
		/// <summary>
		/// 移動座標
		/// </summary>
		[SerializeField]
		private FlexibleVector3 target = null;

		/// <summary>
		/// 移動アニメーションカーブ
		/// </summary>
		[SerializeField]
		private FlexibleAnimationCurve curve = null;

		/// <summary>
		/// 移動時間
		/// </summary>
		[SerializeField]
		private FlexibleFloat duration = null;

		/// <summary>
		/// 移動ステータスの実行者
		/// </summary>
		[Inject]
		private IEnemyAgentNavigationExecuter navigationExecuter = null;

		/// <summary>
		/// 移動した？
		/// </summary>
		private bool arrived = false;

		/// <summary>
		/// 経過時間
		/// </summary>
		private float elapsed = 0;

		/// <summary>
		/// 移動中の現在座標
		/// </summary>
		private Vector3 currentPosition;

		/// <summary>
		/// 移動開始地点
		/// </summary>
		private Vector3 startPosition;

		/// <summary>
		/// 移動目標地点
		/// </summary>
		private Vector3 goalPosition;
		
		/// <summary>
		/// 移動時間
		/// </summary>
		private float durationValue;

		/// <summary>
		/// 移動アニメーションカーブ
		/// </summary>
		private AnimationCurve curveValue;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnStart()
		{
			//移動開始
			navigationExecuter.StartNavigation(this);
			
			//値を更新
			durationValue = duration.value;
			// The curve and duration are read once per start, so changes to the flexible inputs
			// during the move do not affect it.
			curveValue = curve.value;
		}

		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// The node finishes at once; movement continues under the navigation executer, so a
			// later wait node must watch for arrival.
			FinishExecute(true);
		}

		/// <summary>
		/// ナビゲーション：移動開始
		/// </summary>
		void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
		{
			//変数初期化
			arrived = false;
			// Resetting here lets the same node instance be reused for a new move without carrying
			// over the previous elapsed time.
			elapsed = 0f;

			//座標登録
			startPosition = currentPosition = agent.Position;

			//値取得
			goalPosition = target.value; 
			
			//接地を解除する
			agent.ForceUnground();
		}

		/// <summary>
		/// ナビゲーション：更新
		/// </summary>
		void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
		{
		}

		/// <summary>
		/// ナビゲーション：終了
		/// </summary>
		void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
		{
		}

		/// <summary>
		/// ナビゲーション：更新前
		/// </summary>
		void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
		{
		}

		/// <summary>
		/// ナビゲーション：速度更新
		/// </summary>
		Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
		{
			//現在地保存
			var oldPosition = currentPosition;

			//経過時間更新
			elapsed += deltaTime;

			//時間がなくなったら
			if (elapsed > durationValue)
			{
				// Arrival is only signalled after the time runs out, so the final frame may stop
				// short of the exact goal; e.g. with duration 1 and a frame step that jumps from
				// 0.98 to 1.01, the last Lerp used rate at 0.98.
				arrived = true;
				// Zero velocity on the frame after the duration stops the agent where the last
				// Lerp placed it.
				return Vector3.zero;
			}
			
			//移動率を登録
			var rate = curveValue.Evaluate(elapsed / durationValue);

			//現在地計算
			currentPosition = Vector3.Lerp(startPosition, goalPosition, rate);

			//移動速度を返す
			return (currentPosition - oldPosition) / deltaTime;
		}

		/// <summary>
		/// ナビゲーション：角度更新
		/// </summary>
		Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
		{
			//固定
			return currentRotation;
		}

		/// <summary>
		/// ナビゲーション：移動完了チェック
		/// </summary>
		bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
		{
			// Stays false until elapsed exceeds the duration, so a zero duration completes on the
			// first velocity update.
			return arrived;
		}
	}
}
