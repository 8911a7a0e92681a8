/*
 * Behaviour tree service that sets one enemy status to the configured value on start and to its
 * opposite on end, rather than restoring whatever value the status held before.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyStatusNode")]
    public class EnemyStatusNode : Service
    {
        [SerializeField] private FlexibleBool enabledStatus = new FlexibleBool(true);
        [SerializeField] private FlexibleField<EnemyStatusId> statusId;
        
        [Inject] IEnemyStatusSetter statusSetter;
        
        protected override void OnStart()
        {
            statusSetter.SetEnable(statusId.value, enabledStatus.value);
        }

        protected override void OnEnd()
        {
            statusSetter.SetEnable(statusId.value,!enabledStatus.value);
        }
    }
}
