using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵ガジェット出現数制限用ID
    /// </summary>
    public class EnemyGadgetLimitId : MonoBehaviour
    {
    }
}
