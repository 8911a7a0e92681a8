/*
 * Raises a ball's health when it is frozen, scaled down by its resistance. Every frame it lowers
 * health at the melting rate, unless hit stop is active.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    public class SnowBallFreezer : MonoBehaviour, IFreezable
    {
        [SerializeField, SoundGroup] private string freezeSE = "";
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        private SnowBallCondition Condition => conditionContainer.Condition;

        public static float CalculateFreezeAmount(float amount, float resistance)
        {
            // Example: amount 0.2 with resistance 2 gives 1 × 0.5 × 0.2 = 0.1. A resistance of 0
            // divides by zero in float arithmetic.
            return SnowBallCondition.HpMax * (1 / resistance) * amount;
        }

        public void Freeze(float amount, Vector3 position, IDamageOwner damageOwner)
        {
            var freezeAmount = CalculateFreezeAmount(amount, Condition.PowerOfResistance);

            Condition.Health.Add(freezeAmount);

            // 凍結した時のSE
            MasterAudio.PlaySound3DAtVector3AndForget(freezeSE, transform.position);
        }

        private void Update()
        {
            // 凍結中は溶けない
            if (Condition.IsInsoluble)
                return;

            var meltValue = SnowBallCondition.HpMax * Condition.MeltingRate * Time.deltaTime;
            Condition.Health.Sub(meltValue);
        }
    }
}
