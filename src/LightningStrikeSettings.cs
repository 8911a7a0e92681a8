/*
 * Exposes the lightning strike's damage and the delay between the prediction circle appearing and
 * the strike.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/LightningStrike")]
    public class LightningStrikeSettings : ScriptableObject, ILightningStrikeSettings
    {
        [SerializeField]
        [Header("落雷ダメージ量")]
        private int damageAmount;

        [SerializeField]
        [Header("予測円が出てから落雷までの時間")]
        private float strikeDelayFromPrediction;

        /// <summary>
        /// The damage is stored as an int and widened to float on read, so the inspector accepts
        /// only whole numbers.
        /// </summary>
        public float DamageAmount
        {
            get
            {
                return damageAmount;
            }
        }

        public float StrikeDelayFromPrediction
        {
            get
            {
                return strikeDelayFromPrediction;
            }
        }
    }
}
