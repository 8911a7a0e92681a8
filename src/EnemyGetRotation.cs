/*
 * Calculator that writes the injected locomotor agent's current rotation to its quaternion output
 * slot on every calculation and keeps no value between calls.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 本体の回転取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetRotation")]
    public class EnemyGetRotation : Calculator
    {
        [SerializeField] OutputSlotQuaternion rotation;
        
        [Inject] ILocomotorAgent agent = null;

        /// <summary>
        /// 計算する時にコールされる
        /// </summary>
        public override void OnCalculate()
        {
            rotation.SetValue(agent.Rotation);
        }
    }
}
