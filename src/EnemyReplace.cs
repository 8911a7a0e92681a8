/*
 * Behaviour-tree action that hands the configured spawn object to the injected enemy replacer and
 * succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/Enemy/EnemyReplace")]
	public class EnemyReplace : ActionBehaviour
	{
		/// <summary>
		/// 置換するエネミー
		/// </summary>
		[SerializeField]
		private FlexibleField<EnemySpawnObject> enemySpawnObject = null;

		[Inject]
		private IEnemyReplacer enemyReplacer = null;


		protected override void OnExecute()
		{
			//エネミー取得
			var replaceTarget = enemySpawnObject.value;
			// A missing spawn object fails the node at once, and the replacer is not called.
			if (replaceTarget == null)
			{ 
				FinishExecute(false);
				return;
			}

			//置き換え
			enemyReplacer.Replace(replaceTarget);

			FinishExecute(true);
		}
	}
}
