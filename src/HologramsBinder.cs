/*
 * Switches a fixed set of holograms on or off together and remembers the last state set, which
 * IsHologramsActive reports.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class HologramsBinder : MonoBehaviour
    {
        [SerializeField] Hologram[] holograms;
        bool hologramActive;
        public bool IsHologramsActive => hologramActive;
        public void ResetHolograms(bool active)
        {
            foreach(var hologram in holograms)
            {
                hologram.SetHologramActive(active);
            }
            
            hologramActive = active;
        }
    }
}
