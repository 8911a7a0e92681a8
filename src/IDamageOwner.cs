/*
 * Exposes which DamageOwner a damage source belongs to.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IDamageOwner
    {
        /// <summary>
        /// ダメージの持ち主
        /// </summary>
        DamageOwner Owner { get;  }
    }
}
