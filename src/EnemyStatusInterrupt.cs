/*
 * Decorator that looks up a status flag by id when the node starts. It passes while that flag
 * equals the configured value, which defaults to true.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定したステータスがオンかどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyStatusInterrupt")] 
    public class EnemyStatusInterrupt : Decorator
    {
        [SerializeField]EnemyStatusId statusId;
        [SerializeField] FlexibleBool enableStatus = new FlexibleBool(true);
        [Inject] IEnemyStatusObservable eventObservable;

        private IReadOnlyReactiveProperty<bool> status;
       
        protected override void OnStart()
        {
            base.OnStart();

            // With no id, the status found on an earlier start stays in place, or none if there
            // was no earlier start.
            if (statusId == null)
            {
                Debug.LogError("statusId is Null");
                return;
            }

            status = eventObservable.Find(statusId);
        }

        protected override bool OnConditionCheck()
        {
            // If no status was found, the check fails.
            if (status == null)
                return false;

            if(status.Value == enableStatus.value)
                return true;
            else
                return false;
        }

        protected override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
