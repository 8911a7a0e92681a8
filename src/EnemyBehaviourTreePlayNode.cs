/*
 * Service version that plays a BehaviourTree found on a chosen GameObject while its node is active
 * and stops it in OnEnd. It has no completion check, so the played tree's state does not affect
 * the node. The component lookup is cached once it finds one.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{

    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBehaviourTreePlayNode")]
    public class EnemyBehaviourTreePlayNode : Service
    {

        [SerializeField] FlexibleGameObject behaviourTreeObject;
        BehaviourTree behaviourTreeInstance;

        protected override void OnStart()
        {
            if (behaviourTreeInstance == null)
            {
                var obj = behaviourTreeObject.value;
                behaviourTreeInstance = obj.GetComponent<BehaviourTree>();
            }
            if (behaviourTreeInstance != null)
            {
                behaviourTreeInstance.Play();
            }
        }
        protected override void OnEnd()
        {
            if (behaviourTreeInstance != null)
            {
                behaviourTreeInstance.Stop();
            }
            base.OnEnd();
        }

        private void OnDestroy()
        {
            // シーンからオブジェクトを破棄する際にインスタンスを破棄
            behaviourTreeInstance = null;
        }

    }
}
