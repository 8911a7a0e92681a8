using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 召喚
	/// </summary>
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemySummon")]
	public class EnemySummon : ActionBehaviour
	{
		/// <summary>
		/// 召喚するエネミー
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemySpawnObject> enemy = null;

		/// <summary>
		/// 召喚位置
		/// </summary>
		[SerializeField]
		private FlexibleVector3 position = null;

		/// <summary>
		/// 召喚角度
		/// </summary>
		[SerializeField]
		private FlexibleQuaternion rotation = null;

		/// <summary>
		/// 召喚したエネミーのスロット
		/// </summary>
		[SerializeField]
		private OutputSlot<EnemyBehaviour> summonedEnemy = null;

		/// <summary>
		/// 召喚オブジェクト
		/// </summary>
		[Inject]
		private IEnemySummoner summoner = null;


		/// <summary>
		/// ビヘイビアツリー用
		/// </summary>
		protected override void OnExecute()
		{
			// Spawn object from the flexible input.
			var enemySpawnObject = enemy.value;
			
			//召喚物確認
			if (enemySpawnObject == null) {
				// Logs with the object name to find the tree that failed.
				Debug.LogError("召喚物がNull " + gameObject.name);
				// Fails instead of summoning nothing.
				FinishExecute(false);
				// Skips the summon.
				return;
			}

			//召喚
			var instance = summoner.Summon(enemySpawnObject, position.value, rotation.value);

			//召喚したエネミーをスロットに送る
			summonedEnemy.SetValue(instance);

			//完了
			FinishExecute(true);
		}
	}
}
