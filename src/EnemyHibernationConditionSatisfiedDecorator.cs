/*
 * Decorator that turns true when the enemy may hibernate: hibernation is enabled, the model is not
 * visible, the enemy is grounded and it is standing still. Once hibernating it stays true across
 * evaluations until a wake-up condition holds: hibernation is disabled, the model becomes visible,
 * or the distance to the ground has changed. The ground distance measured on entry is the baseline
 * for that last test. Both the flag and the baseline are reset each time the node starts.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 冬眠状態にあるならtrueを返す
    /// 冬眠状態に入った後は、起床条件を満たすまでtrueを返す
    /// </summary>
    public class EnemyHibernationConditionSatisfiedDecorator : Decorator
    {
        // エネミーモデル
        [Inject] private IEnemyModel enemyModel;

        // ロコモーターエージェント
        [Inject] private ILocomotorAgent locomotorAgent;

        // 冬眠状態かどうか
        private bool hibernated;

        // 冬眠状態が始まったときの接地点との距離
        private float hibernatedStartGroundDistance;

        protected override void OnStart()
        {
            base.OnStart();
            
            hibernated = false;
            hibernatedStartGroundDistance = 0f;
        }

        protected override bool OnConditionCheck()
        {
            // 冬眠状態に入っていないときは、冬眠状態にするための条件を見る
            // 冬眠状態に入っているときは、冬眠状態から'追い出すため'の条件を見る

            if (!hibernated)
            {
                // 冬眠条件を今回満たしているか
                hibernated = EvaluateHibernationCondition();            
                
                //冬眠条件を満たしていたときは、地面との距離を更新する
                if (hibernated)
                {
                    // 地面との距離を計算し、地面が見つからなかった場合
                    // 扱いを冬眠でないものと同じにする。
                    if (!RaycastToGroundDistance(out hibernatedStartGroundDistance))
                    {
                        // With no ground distance there is no baseline to compare against later,
                        // so entry is refused.
                        hibernated = false;
                    }
                }
            }
            else
            {
                // 冬眠状態の場合は、起床条件を評価する。
                // 起床条件が成り立った場合は、冬眠状態を解く(=falseにする)
                if (EvaluateWakeUpCondition())
                {
                    hibernated = false;
                }
            }

            return hibernated;
        }

        /// <summary>
        /// 冬眠条件が満たされているかどうか
        /// </summary>
        private bool EvaluateHibernationCondition()
        {
            if (! locomotorAgent.IsEnableHibernation())
            {
                return false;
            }

            if ( enemyModel.ModelRenderer.isVisible)
            {
                return false;
            }

            if (!locomotorAgent.Grounded)
            {
                return false;
            }

            // Comparing the squared speed approximately against zero means any noticeable motion
            // blocks entry.
            if (!Mathf.Approximately(locomotorAgent.Velocity.sqrMagnitude, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 起床条件が満たされているかどうか
        /// </summary>
        private bool EvaluateWakeUpCondition()
        {
            if (!locomotorAgent.IsEnableHibernation())
            {
                return true;
            }

            //レンダラーを見られた場合冬眠状態から抜け出しtrueを返す
            if (enemyModel.ModelRenderer.isVisible)
            {
                return true;
            }

            // 足元との距離が割と一致しているか
            // 一致していなかったら「エネミーが意図せず移動した」と判断する。
            // (地形の変化により地面との距離が変わることもあるかもしれないが、それは考慮しないものとする)
            if (!RaycastToGroundDistance(out var distance)
                ||Mathf.Abs(distance - hibernatedStartGroundDistance) > 0.02f)
            {
                // Reached when the raycast misses or the distance has drifted. Example: entry
                // distance 0.50 and current distance 0.53 give a difference of 0.03, which exceeds
                // 0.02, so the enemy wakes.
                return true;
            }
            return false;
        }

        /// <summary>
        /// エネミーの接地点から足元までのレイキャストを打ち、ヒットしなかったらfalseを返す
        /// </summary>
        private bool RaycastToGroundDistance(out float distance)
        {
            // A mask value of -1 sets every bit, so every layer is included.
            var m = new LayerMask() {value = -1};

            // Passes the agent's position and a distance of 4.0, and returns whether the agent's
            // raycast found ground.
            return locomotorAgent.RaycastToGroundDistance(out distance, locomotorAgent.Position, 4.0f, m);
        }
    }
}
