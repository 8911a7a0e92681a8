using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// イベント識別ID
    /// </summary>
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemyGadgetEventId")]
    public class EnemyStatusId : ScriptableObject
    {
    }
}
