/*
 * Calls MeltAll on the snowball spawner injected by Zenject, then reports success in the same
 * execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉を全部溶かす
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/SnowBallsMeltAll")]
    public class SnowBallsMeltAll : ActionBehaviour
    {
        [Inject] private ISnowBallSpawner snowBallSpawner;

        protected override void OnExecute()
        {
            snowBallSpawner.MeltAll();
            FinishExecute(true);
        }
    }
}
