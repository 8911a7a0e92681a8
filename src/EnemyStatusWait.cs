/*
 * Behaviour-tree action that waits until an enemy status reaches a configured boolean value.
 * OnStart looks up the status's reactive property once, and OnExecute polls its current value each
 * tick.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyStatusWait")]
	public class EnemyStatusWait : ActionBehaviour
	{
		/// <summary>
		/// ステータスID
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyStatusId> statusId = null;
		
		/// <summary>
		/// 待機する状態
		/// </summary>
		[SerializeField]
		private FlexibleBool waitStatusValue = new FlexibleBool(true);


		/// <summary>
		/// ステータスオブザーバー
		/// </summary>
		[Inject]
		private IEnemyStatusObservable statusObservable = null;

		/// <summary>
		/// 監視中のステータス
		/// </summary>
		private IReadOnlyReactiveProperty<bool> status;

		/// <summary>
		/// 購読処理済みフラグ
		/// </summary>
		private bool subscribed = false;


		protected override void OnStart()
		{
			var statusIdValue = statusId.value;
			// A null id logs an error and leaves the status unset, so OnExecute keeps returning
			// early and the node never finishes.
			if (statusIdValue == null) { 
				Debug.LogError("statusId is Null");
				return;
			}

			// The lookup runs only on the first start; later restarts reuse the cached property
			// even if the id input has changed.
			if (!subscribed) {
				status = statusObservable.Find(statusIdValue);
				subscribed = true;
			}
		}

		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			if (status == null) { return; }

			//ステータス値を見る
			if (status.Value == waitStatusValue.value)
			{ FinishExecute(true);
			}
		}
	}
}
