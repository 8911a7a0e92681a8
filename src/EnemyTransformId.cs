/*
 * Empty asset used by identity as a transform-list key.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemyTransformId")]
    public class EnemyTransformId : ScriptableObject
    {
    }
}
