/*
 * Behaviour-tree action that spawns a gadget only while a shared counter asset is below a limit.
 * The counter goes up on each spawn and down when that gadget's GameObject is destroyed. Because
 * these gadgets are spawned without a pool, their DeSpawn destroys them and so lowers the count.
 * The action fails if the counter is missing, the limit is reached, no spawner is injected, or the
 * spawn returns null.
 */
using System;
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵ガジェット出現生成管理付き
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetSpawnWithLimit")]
    public class EnemyGadgetSpawnWithLimit : ActionBehaviour
    {
        [SerializeField]
        private FlexibleInt spawnLimit;

        [SerializeField]
        private FlexibleField<EnemyCommonInteger> spawnCounter;

        [SerializeField]
        private FlexibleField<EnemyGadget> prefab;

        [SerializeField]
        private FlexibleTransform parent;

        [SerializeField]
        private FlexibleVector3 position;

        [SerializeField]
        private FlexibleQuaternion rotation;

        [Inject]
        private IEnemyGadgetSpawner gadgetSpawner;

        protected override void OnExecute()
        {
            EnemyCommonInteger counter = this.spawnCounter.value;
            if (counter == null)
            {
                FinishExecute(false);
                return;
            }

            // Fails when the limit is reached or passed. For example, with a limit of 3, a counter
            // of 3 fails, while a counter of 2 spawns and becomes 3. A limit of 0 or less fails
            // while the counter is 0 or more.
            if (spawnLimit.value <= counter.Value)
            {
                FinishExecute(false);
                return;
            }

            if (gadgetSpawner == null)
            {
                FinishExecute(false);
                return;
            }

            EnemyGadget spawned = gadgetSpawner.SpawnGadget(
                prefab: this.prefab,
                parent: this.parent,
                position: this.position,
                rotation: this.rotation);

            if (spawned == null)
            {
                FinishExecute(false);
                return;
            }

            // The counter is raised only after a successful spawn, so failed attempts never use up
            // a slot.
            counter.Value++;
            ApplyCountDecrementSubscriber(spawned, counter);

            FinishExecute(true);
        }

        private static void ApplyCountDecrementSubscriber(EnemyGadget gadget, EnemyCommonInteger counter)
        {
            // First makes the decrement run once per gadget, when its GameObject is destroyed.
            gadget.OnDestroyAsObservable().First().Subscribe(_ => counter.Value--);
        }
    }
}
