/*
 * Behaviour-tree action that marks the injected boss preloader's preload as complete and
 * immediately succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	public class EnemyPreloadComplete : ActionBehaviour
	{
		[Inject]
		private IBossEnemyPreloader preloader = null;

		protected override void OnExecute()
		{
			preloader.SetPreLoadComplete(true);

			FinishExecute(true);
		}
	}
}
