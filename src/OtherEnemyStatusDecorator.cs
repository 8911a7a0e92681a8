/*
 * Decorator that checks a status of another enemy. On start it resolves that enemy's
 * IEnemyStatusObservable from the Zenject GameObjectContext on enemyObject and finds the reactive
 * property for statusId. The condition passes while that value equals enableStatus. A missing
 * status id or enemy logs an error and makes the condition fail.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/OtherEnemyStatusDecorator")]
    public class OtherEnemyStatusDecorator : Decorator
    {
        [SerializeField] private FlexibleGameObject enemyObject;
        [SerializeField] private FlexibleField<EnemyStatusId> statusId;
        [SerializeField] FlexibleBool enableStatus = new FlexibleBool(true);

        IEnemyStatusObservable eventObservable;
        UniRx.IReadOnlyReactiveProperty<bool> status;

        protected override void OnStart()
        {
            base.OnStart();

            var st = statusId.value;
            if (st == null) { Debug.LogError("statusId is Null"); return; }

            var obj = enemyObject.value;
            if (obj == null) { Debug.LogError("enemy is Null"); return; }
            var context = obj.GetComponent<Zenject.GameObjectContext>();
            eventObservable = context.Container.Resolve<IEnemyStatusObservable>();
            status = eventObservable.Find(st);
        }

        protected override bool OnConditionCheck()
        {
            if (status == null) { return false; }
            if (status.Value == enableStatus.value)
            {
                return true;
            }
            return false;

        }
        protected override void OnEnd()
        {
            // Clearing the property on end makes the condition fail until the next start resolves
            // it again.
            status = null;
            base.OnEnd();
        }
    }
}
