/*
 * Keeps an enemy's health in a FloatHealth and exposes its reactive Hp. The maximum is enemyHp for
 * a single player, or an entry of multiPlayHealths chosen by player count when more than one
 * player is present. Awake sets both the maximum and the current value to that number, and Revive
 * refills the current value to it.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyHealth : MonoBehaviour, IEnemyHealth
    {
        // 体力の値
        [SerializeField] private float enemyHp = 4f;

        // マルチプレイに置ける体力の変化（項目数の分プレイヤーの数は増加する前提なので、1プレイヤーの時の配列は外す）
        [SerializeField] private float[] multiPlayHealths = default;


        [Inject] private IPlayerList playerList;

        private readonly FloatHealth health = new FloatHealth();
        public IReadOnlyReactiveProperty<float> Hp => health.Hp;
        /// <summary>
        /// HpMax is recomputed on every read from the current player count. The FloatHealth
        /// maximum, by contrast, is set only in Awake.
        /// </summary>
        public float HpMax => GetMaxHealthValue();


        public void Add(float value)
        {
            health.Add(value);
        }

        public void Sub(float value)
        {
            health.Sub(value);
        }

        private void Awake()
        {
            var maxHealth = GetMaxHealthValue();

            // HP值とHPマックスを設定（必ず回復させる）
            health.SetHpMax(maxHealth);
            health.SetHp(maxHealth);
        }

        public void Revive()
        {
            // 体力を設定（MAX値まで回復させる）
            health.SetHp(GetMaxHealthValue());
        }

        private void OnDestroy()
        {
            // 体力管理を破棄
            health.Dispose();
        }

        private float GetMaxHealthValue()
        {
            var maxHealth = enemyHp;

            if (multiPlayHealths != null && multiPlayHealths.Length > 0 && playerList.Players.Count > 1)
            {
                // マルチの場合は、プレイヤー数に応じてHPの値をかえる
                int playerIndex = Mathf.Clamp(playerList.Players.Count - 2, 0, multiPlayHealths.Length - 1);
                maxHealth = multiPlayHealths[playerIndex];
            }

            return maxHealth;
        }
    }
}
