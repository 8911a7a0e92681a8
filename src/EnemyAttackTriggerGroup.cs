/*
 * Empty asset used as a key for switching groups of attack triggers together.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + "EnemyAttackTriggerGroup")]
    public class EnemyAttackTriggerGroup : ScriptableObject {}
}
