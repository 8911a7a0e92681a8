/*
 * Damage filter that blocks damage for a short window at the start of its node. It registers with
 * the injected container once at awake and unregisters before destruction. In between, OnStart
 * resets a timer that OnUpdate advances, and the filter rejects damage only while the node is
 * active and fewer than duration seconds have passed.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDamageFilterNode")]
    public class EnemyDamageFilterNode : Service, IEnemyDamageFilter
    {
        [SerializeField]
        private float duration = 0.3f;

        [Inject]
        private IEnemyDamageFilterContainer damageFilterContainer;

        private bool addedFilter;
        private bool nodeActive;
        private float elapsed;

        protected override void OnAwake()
        {
            damageFilterContainer.AddEnemyDamageFilter(this);
            addedFilter = true;
        }

        protected override void OnStart()
        {
            nodeActive = true;
            // Resetting the timer here gives each run of the node a fresh window.
            elapsed = 0f;
        }

        protected override void OnUpdate()
        {
            elapsed += Time.deltaTime;
        }

        protected override void OnEnd()
        {
            nodeActive = false;
        }

        bool IEnemyDamageFilter.EvaluateDamageApplicable(IEnemyDamageMessage damageMassage)
        {
            if (!nodeActive) return true;
            // Example: with duration 0.3, damage is rejected until elapsed reaches 0.3 and is
            // accepted after that, even if the node is still running.
            if (duration <= elapsed) return true;

            return false;
        }

        protected override void OnPreDestroy()
        {
            if (addedFilter)
            {
                damageFilterContainer.RemoveEnemyDamageFilter(this);
            }
        }
    }
}
