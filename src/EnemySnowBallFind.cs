using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉リスト探索クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySnowBallFind")]
    public class EnemySnowBallFind : Arbor.Calculator
    {
        /// <summary>雪玉のトランスフォーム</summary>
        [SerializeField] OutputSlotTransform output;

        // 雪玉リスト
        [Inject] ISnowBallList snowBallList = null;

        /// <summary>計算する時にコールされる</summary>
        public override void OnCalculate()
        {
            // Returns the first snowball in list order whose move state is FreeMove. Balls in
            // any other state are skipped.
            SnowBall targetObject = null;
            foreach (var snowBall in snowBallList.BallList)
            {
                if (snowBall.Condition.MoveState != SnowBallMovementState.FreeMove)
                {
                    continue;
                }

                targetObject = snowBall;
                break;
            }
            
            if (targetObject != null)
            {
                output.SetValue(targetObject.transform);
            }
            else
            {
                // An empty list or no idle ball writes null explicitly, so a stale transform from
                // an earlier call is not left in the slot.
                output.SetValue(null);
            }
        }
    }
}
