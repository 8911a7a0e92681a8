/*
 * Shared asset whose DamageMultiply scales every amount computed by the damage triggers in the
 * group; the default is 1.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemyDamageTriggerGroup")]
    public class EnemyDamageTriggerGroup : ScriptableObject
    {
        public float DamageMultiply => damageMultiply;

        [SerializeField] private float damageMultiply = 1f;
    }
}
