/*
 * Service that lets the enemy's angry transition happen only while this node is active, by
 * switching the injected controller on in OnStart and off in OnEnd.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAngryTransitionableNode")]
    public class EnemyAngryTransitionableNode : Service
    {
        [Inject] IEnemyAngryController angryController;

        protected override void OnStart()
        {
            angryController.SetAngryTransitionable(true);
        }

        protected override void OnEnd()
        {
            angryController.SetAngryTransitionable(false);
        }
    }
}
