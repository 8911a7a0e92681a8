/*
 * Service that asks the injected gadget spawner to create one gadget each time its node starts.
 * Prefab, position, rotation and parent are all read from flexible fields at that moment, and
 * nothing is undone when the node ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyGadgetSpawn : Service
    {
        [SerializeField]
        private FlexibleField<EnemyGadget> gadgetPrefab;

        [SerializeField]
        private FlexibleVector3 position;

        [SerializeField]
        private FlexibleQuaternion rotation;

        [SerializeField]
        private FlexibleTransform parent;

        [Inject]
        private IEnemyGadgetSpawner gadgetSpawner;

        protected override void OnStart()
        {
            base.OnStart();

            gadgetSpawner.SpawnGadget(gadgetPrefab.value, position.value, rotation.value, parent.value);
        }
    }
}
