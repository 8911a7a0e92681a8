/*
 * Behaviour-tree action that changes a status on another enemy. It resolves that enemy's status
 * setter from the enemy's own Zenject GameObjectContext container instead of this object's
 * injection.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyStatusSetOther")]
	public class EnemyStatusSetOther : ActionBehaviour
	{
		/// <summary>
		/// エネミーオブジェクト
		/// </summary>
		[SerializeField]
		private FlexibleGameObject enemyObject = null;

		/// <summary>
		/// ステータスID
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemyStatusId> statusId = null;

		/// <summary>
		/// 状態
		/// </summary>
		[SerializeField]
		private FlexibleBool statusEnabled = new FlexibleBool(true);


		protected override void OnExecute()
		{
			// The resolve runs on every execute, so the target object needs a GameObjectContext
			// with the setter bound.
			var setter = enemyObject.value.GetComponent<GameObjectContext>()
				.Container.Resolve<IEnemyStatusSetter>();
			
			//値設定
			setter.SetEnable(statusId.value, statusEnabled.value);

			//完了
			FinishExecute(true);
		}
	}
}
