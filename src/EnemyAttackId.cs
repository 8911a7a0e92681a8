/*
 * Empty asset type whose instances carry no data, only their identity.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAttackId))]
    public class EnemyAttackId : ScriptableObject
    {

    }
}
