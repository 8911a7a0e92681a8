/*
 * Behaviour-tree action that summons an enemy at a model transform and sends it to occupy the
 * first free stage point. OnStart caches the occupiable component of each stage object in the
 * reference. OnExecute picks a free point from that cache, resolves the spawn transform and spawn
 * object, summons the enemy and tells its occupier to take the point. Occupancy is rechecked on
 * each execute, but the set of candidate points is fixed until the next start.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 召喚と占領をする
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemySummonAndOccupy")]
	public class EnemySummonAndOccupy : ActionBehaviour
	{
		/// <summary>
		/// 発生地点 id
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyTransformId> summonPointId = null;

		/// <summary>
		/// 占領対象リスト
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyStageObjectReference> occupyPoint = null;

		/// <summary>
		/// 召喚するエネミー
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemySpawnObject> summonEnemy = null;
		
		/// <summary>
		/// 占領毎のキャッシュリスト
		/// </summary>
		private List<EnemyStageObjectOccupiable> occupyPoints =
			new List<EnemyStageObjectOccupiable>(8);

		/// <summary>
		/// モデルから目的のTransform取得
		/// </summary>
		[Inject]
		private IEnemyTransformFinder modelTransformFinder = null;

		/// <summary>
		/// 召喚オブジェクト
		/// </summary>
		[Inject]
		private IEnemySummoner summoner = null;


		/// <summary>
		/// 開始
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();
		}

		/// <summary>
		/// 開始
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();

			//キャッシュリスト初期化
			occupyPoints.Clear();

			//ステージオブジェクト
			foreach (var stageObject in occupyPoint.value.StageObjects)
			{
				//召喚対象取得
				var point = stageObject.gameObject.GetComponent<EnemyStageObjectOccupiable>();		

				//占領対象リストに登録
				occupyPoints.Add(point);
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		protected override void OnExecute()
		{
			//占領できる場所探し
			var occupiable = FindOccupiable();
			// This failure comes before any lookup or summon, so when every point is taken,
			// nothing is spawned.
			if (occupiable == null) {
				FinishExecute(false);  //空いてる場所がないため、失敗報告を送って終わる
				return;
			}

			//エネミー召喚位置獲得
			var spawnName = summonPointId.value;
			var spawnTransform = modelTransformFinder.FindTransform(spawnName);

			//召喚物
			var enemySpawnObject = summonEnemy.value;

			//召喚物と位置、どちらかがNULLだった。
			if (spawnTransform == null || enemySpawnObject == null) {
				// A missing transform or spawn object also fails without summoning, and the free
				// point found above stays untaken.
				FinishExecute(false);
				return;
			}
			
			//召喚
			var instance = summoner.Summon(enemySpawnObject, spawnTransform.position, spawnTransform.rotation);

			//占領行動
			var occupier = instance.GetComponent<EnemyStageObjectOccupier>();
			occupier.SetOccupy(occupiable);
			
			//完了
			FinishExecute(true);
		}

		private EnemyStageObjectOccupiable FindOccupiable()
		{
			// Scans in stage-object order and returns the first point not yet occupied, or null
			// when every cached point is taken or the list is empty.
			foreach (var op in occupyPoints)
			{
				//未占領を見つける
				if (!op.IsOccupied()) {
					return op;
				}
			}

			return null;
		}
	}
}
