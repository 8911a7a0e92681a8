/*
 * Service that attaches the enemy to a given parent transform and freezes its locomotion while the
 * node runs. OnStart looks up the enemy object and its EnemyLocomotor and stores the old parent;
 * OnEnd uses all of these, so it must follow OnStart.
 */
using Arbor;
using Arbor.BehaviourTree;
using Gardador.SBW;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class EnemyHoldNode : Service
    {
        [SerializeField]
        private FlexibleTransform parent;

        private EnemyLocomotor locomotor;
        private Transform parentPrev;

        [Inject]
        private IEnemyGameObjectSelfGetter enemyGameObjectGetter;

        private GameObject enemyGameObject;

        protected override void OnStart()
        {
            enemyGameObject = enemyGameObjectGetter.GetGameObject();
            locomotor = enemyGameObject.GetComponent<EnemyLocomotor>();

            locomotor.StartFreeze();

            parentPrev = enemyGameObject.transform.parent;

            enemyGameObject.transform.SetParent(parent.value);
        }

        protected override void OnEnd()
        {
            enemyGameObject.transform.SetParent(parentPrev);
            // After the enemy is returned to its old parent, scale is forced to one, and rotation
            // is set to the locomotor's reset rotation once it is unfrozen.
            enemyGameObject.transform.localScale = Vector3.one;

            locomotor.StopFreeze();

            locomotor.SetRotation(locomotor.GetResetRotation());
        }
    }
}
