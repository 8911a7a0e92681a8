/*
 * Behaviour-tree action that keeps running until the preloader repository reports all preloads
 * complete, then succeeds.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;
using Zenject;

namespace Gardador.SBW
{
	public class EnemyPreloadWait : ActionBehaviour
	{
		[Inject]
		private IAreaObjectPreloaderRepository preloaderRepository = null;

		protected override void OnExecute()
		{
			if (preloaderRepository.IsAllPreLoadComplete()) {
				FinishExecute(true);
			}
		}
	}
}
