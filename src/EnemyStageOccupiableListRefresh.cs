/*
 * Behaviour-tree action that collects the unoccupied occupy points of a stage object, optionally
 * keeping only those inside a boundary. It shuffles them, optionally trims them to a pickup count,
 * and writes the list to an output slot.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;

namespace Gardador.SBW
{
	/// <summary>
	/// 現在の占領対象リスト取得
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyStageOccupiableListRefresh")]
	public class EnemyStageOccupiableListRefresh : ActionBehaviour
	{
		/// <summary>
		/// 占領ステージオブジェクト
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyStageObjectReference> occupyPoint = null;
		
		/// <summary>
		/// 検索ボーダー
		/// </summary>
		[SerializeField]
		private FlexibleField<Boundary> boundary = null;

		/// <summary>
		/// ピックアップ数を有効化
		/// </summary>
		[SerializeField]
		private FlexibleBool enablePickupCount = new FlexibleBool(false);

		/// <summary>
		/// ピックアップ数
		/// </summary>
		[SerializeField]
		private FlexibleInt pickupCount = new FlexibleInt(0);
		
		/// <summary>
		/// 出力先スロット
		/// </summary>
		[SerializeField]
		private OutputSlot<List<EnemyOccupiable>> occupiableList = null;
		
		/// <summary>
		/// 内部リスト
		/// </summary>
		private List<EnemyOccupiable> innerList = new List<EnemyOccupiable>(32);


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// The same list is cleared and refilled on every execute instead of being reallocated.
			innerList.Clear();

			// A null boundary turns off the area filter, so every unoccupied point is kept.
			var bound = boundary.value;

			//占領ポイント（対象一覧）
			foreach (var op in occupyPoint.value.OccupyPoints)
			{
				//未占領
				if (op.IsOccupied()) { continue; }
				//指定以外は無視
				if (bound != null && !bound.Within(op.transform.position)) { continue; }

				//リストに加える
				innerList.Add(op);
			}

			//リストをシャッフル
			innerList.ShuffleDestructive();
			
			//ピックアップ数があるなら削る
			if (enablePickupCount.value)
			{
				var pickupNum = pickupCount.value;
				// For example, 5 candidates with a pickup count of 2 removes 3 items starting at
				// index 2, keeping the first 2 after the shuffle; a count at or above the list
				// size keeps all of them.
				if (pickupNum < innerList.Count)
				{
					innerList.RemoveRange(pickupNum, innerList.Count - pickupNum);	
				}
			}

			//値を設定
			occupiableList.SetValue(innerList);

			FinishExecute(true);
		}
	}
}
