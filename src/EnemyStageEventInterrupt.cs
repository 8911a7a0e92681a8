/*
 * Decorator that passes once the bound stage object has raised an event since the node last
 * started. The subscription is kept across starts and only replaced when the bound reference
 * changes. It is disposed when this component is destroyed.
 */
using System;
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトイベントのサブスクライブ登録
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyStageEventInterrupt")]
    public class EnemyStageEventInterrupt : Decorator
    {
        [SerializeField] FlexibleField<EnemyStageObjectReference> stageObjectReference;
        private bool receivedEvent;

        private EnemyStageObjectReference stageObject;
        private IDisposable disposer;

        protected override void OnStart()
        {
            base.OnStart();
            
            // Reset on every start, even when the subscription is kept, so only new events count.
            receivedEvent = false;
            
            if (stageObject == stageObjectReference.value)
            {
                return;
            }

            // The old subscription is dropped first so a replaced stage object stops setting the
            // flag.
            if (disposer != null)
            {
                disposer.Dispose();
                disposer = null;
            }

            stageObject = stageObjectReference.value;
            disposer = stageObject.OnEvent().Subscribe(_ => { receivedEvent = true; });
        }

        protected override bool OnConditionCheck()
        {
            return receivedEvent;
        }

        /// <summary>
        /// デストロイ時にコールされる
        /// </summary>
        private void OnDestroy()
        {
            if (disposer != null)
            {
                disposer.Dispose();
                disposer = null;
            }
        }
    }
}
