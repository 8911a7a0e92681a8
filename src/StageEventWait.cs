/*
 * Behaviour tree action that runs until the referenced stage object raises an event after the
 * action starts. The subscription made in OnAwake sets a flag, and OnStart clears it so earlier
 * events are ignored. Each OnExecute then finishes successfully once the flag is set.
 */
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/StageEventWait")]
    public class StageEventWait : ActionBehaviour
    {
        [SerializeField] private FlexibleField<EnemyStageObjectReference> stageObject;

        private bool eventReceived;

        protected override void OnAwake()
        {
            stageObject.value.OnEvent()
                .Subscribe(_ => eventReceived = true)
                .AddTo(this);
        }

        protected override void OnStart()
        {
            eventReceived = false;
        }

        protected override void OnExecute()
        {
            if (eventReceived)
            {
                FinishExecute(true);
            }
        }
    }
}
