/*
 * Spawns the configured effect prefab at this object's pose each time this component is disabled.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EffectReduceFreezeInstantiator : MonoBehaviour
    {
        [SerializeField]
        private GameObject reduceEffectPrefab = null;

        private void OnDisable()
        {
            Instantiate(reduceEffectPrefab, transform.position, transform.rotation);
        }
    }
}
