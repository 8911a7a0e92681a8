/*
 * Holds the magma block's tuning: its HP, cool time, ignition warning time, the damage it deals to
 * a player on contact, and the damage it takes from snowballs and ice bullets.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/MagmaBlock")]
    public class MagmaBlockSettings : ScriptableObject, IMagmaBlockSettings
    {
        /// <summary>
        /// Range limits only the inspector slider to 1..50 and does not clamp values set by code. A
        /// new asset starts at 0, which is below that range.
        /// </summary>
        [SerializeField]
        [Range(1, 50)]
        [Header("HP量")]
        private float hpAmount;

        [SerializeField]
        [Header("クールタイム")]
        private float coolTime;

        [SerializeField]
        [Header("発火予兆時間")]
        private float ignitionSignTime;

        [SerializeField]
        [Header("プレイヤーが接触した際の与ダメージ量")]
        private int giveDamageOnDetectPlayer;

        /// <summary>
        /// With the defaults of 100 per snowball and 1 per ice bullet, one snowball's damage is
        /// larger than any HP the slider allows, while each bullet takes one point.
        /// </summary>
        [SerializeField]
        [Header("雪玉が接触した際の被ダメージ量")]
        private float recieveDamageOnDetectBall = 100f;

        [SerializeField]
        [Header("氷弾が接触した際の被ダメージ量")]
        private float recieveDamageOnDetectBullet = 1f;


        public float HpAmount
        {
            get
            {
                return hpAmount;
            }
        }

        public float CoolTime
        {
            get
            {
                return coolTime;
            }
        }

        public float IgnitionSignTime
        {
            get
            {
                return ignitionSignTime;
            }
        }

        /// <summary>
        /// Stored as an int and widened to float on read.
        /// </summary>
        public float GiveDamageOnDetectPlayer
        {
            get
            {
                return giveDamageOnDetectPlayer;
            }
        }

        public float RecieveDamageOnDetectBall
        {
            get
            {
                return recieveDamageOnDetectBall;
            }
        }

        public float RecieveDamageOnDetectBullet
        {
            get
            {
                return recieveDamageOnDetectBullet;
            }
        }
    }
}
