/*
 * Binds each listed binding at Start and disposes each on destroy, tying their subscriptions to
 * this object's lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class SwitchGimmickMediator : MonoBehaviour
    {
        [SerializeField]
        private List<SwitchGimmickBinding> bindings;

        void Start()
        {
            foreach (var binding in bindings)
            {
                binding.Bind();
            }
        }

        void OnDestroy()
        {
            foreach (var binding in bindings)
            {
                binding.Dispose();
            }
        }
    }
}
