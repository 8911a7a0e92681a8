/*
 * Combines the health of every summoned boss into one boss life gauge. Start subscribes to the
 * summoner, and each summoned object's IBossEnemyUIModel health goes into a running list while its
 * max HP goes into a running total. Any HP change of a tracked enemy re-sums current HP and max HP
 * over the list and writes the sums into the shared BossHealth. A separate status subscription
 * shows or hides the gauge. Destroyed enemies leave the list, so HP sums cover only live ones,
 * while the max total never shrinks.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyUIModelManipulatorSoul : MonoBehaviour, IBossEnemyUIModel
    {
        [SerializeField] EnemyID enemyID;
        [SerializeField] EnemyStatusId showLifeGaugeState;
        /// <summary>
        /// Wraps a FloatHealth so the combined values can be pushed in from outside, while users of
        /// the gauge only see the read-only IEnemyHealth view.
        /// </summary>
        class BossHealth : IEnemyHealth
        {
            FloatHealth health = new FloatHealth();
            public float HpMax => health.HpMax;
            public IReadOnlyReactiveProperty<float> Hp => health.Hp;
            public BossHealth(float maxHp)
            {
                health.SetHpMax(maxHp);
                health.SetHp(maxHp);
            }
            public void Update(float hpMax, float hp)
            {
                health.SetHpMax(hpMax);
                health.SetHp(hp);
            }
        }
        /// <summary>
        /// Starts at 10 of 10; the first summon overwrites both values with the summed max.
        /// </summary>
        BossHealth bossHealth = new BossHealth(10);
        readonly ReactiveProperty<bool> showBossLifeGauge = new ReactiveProperty<bool>(false);
        [Inject] IEnemySummoner summoner;
        [Inject] IEnemyStatusObservable enemyStatusObservable;
        IReadOnlyReactiveProperty<bool> IBossEnemyUIModel.ShowBossLifeGauge => showBossLifeGauge;
        IEnemyHealth IBossEnemyUIModel.Health => bossHealth;
        EnemyID IBossEnemyUIModel.ID => enemyID;

        void Start()
        {
            // Both locals are captured by the closures below, so the total and the list persist
            // across summons for as long as the subscriptions live.
            float totalMaxHp = 0;
            var healths = new System.Collections.Generic.List<IEnemyHealth>();
            enemyStatusObservable.Find(showLifeGaugeState).Subscribe(showState =>
            {
                showBossLifeGauge.Value = showState;
            }).AddTo(this);
            summoner.OnSummonEnemy().Subscribe(boss =>
            {
                var summonBossHealthUIModel = boss.GetComponent<IBossEnemyUIModel>();
                // Example: bosses with max 100 and then 50 give totals of 100 and then 150, and
                // each summon sets the combined gauge to that full total.
                totalMaxHp += summonBossHealthUIModel.Health.HpMax;
                bossHealth.Update(totalMaxHp, totalMaxHp);
                // Added before the HP subscription so the new enemy is already counted when its HP
                // is summed.
                healths.Add(summonBossHealthUIModel.Health);
                summonBossHealthUIModel.Health.Hp.Subscribe(hp =>
                {
                    float totalHp = 0;
                    float currentMax = 0;
                    // Only enemies still in the list are summed, so a destroyed enemy's remaining
                    // HP stops counting.
                    foreach (IEnemyHealth health in healths)
                    {
                        totalHp += health.Hp.Value;
                        currentMax += health.HpMax;
                    }
                    // The max only grows, so a destroyed boss keeps its share of the max and shows
                    // as lost health. Example: maxes of 100 and 50 with the 50 destroyed keep the
                    // max at 150, while HP sums only the 100 boss.
                    if (totalMaxHp < currentMax)
                    {
                        totalMaxHp = currentMax;
                    }
                    bossHealth.Update(totalMaxHp, totalHp);
                }).AddTo(this);
                // Removal affects the next recomputation, which happens on the next HP change of a
                // remaining enemy.
                boss.OnDestroyAsObservable().Subscribe(_ =>
                {
                    healths.Remove(summonBossHealthUIModel.Health);
                }).AddTo(this);
            }).AddTo(this);
        }
    }
}
