/*
 * Resets its own transform scale to zero whenever it is enabled or disabled.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class HologramPrimitive : MonoBehaviour
    {
        void OnEnable()
        {
            transform.localScale = Vector3.zero;
        }

        void OnDisable()
        {
            transform.localScale = Vector3.zero;
        }
    }
}
