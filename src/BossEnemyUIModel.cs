/*
 * Exposes boss data for the UI: the enemy ID read from a sibling settings component, the injected
 * health, and a reactive flag for showing the life gauge. That flag mirrors one configured enemy
 * status and stays false until the status reports.
 */
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class BossEnemyUIModel:MonoBehaviour, IBossEnemyUIModel
    {
        [SerializeField] private EnemyStatusId showLifeGaugeState;

        private readonly ReactiveProperty<bool> showBossLifeGauge = new ReactiveProperty<bool>(false);
        public IReadOnlyReactiveProperty<bool> ShowBossLifeGauge => showBossLifeGauge;

        [Inject] IEnemyHealth health;
        [Inject] IEnemyStatusObservable enemyStatusObservable;

        private EnemyIdSettings idSettings;
        public EnemyID ID => idSettings.ID;

        public IEnemyHealth Health => health;

        private void Awake()
        {
            // If the component is absent, idSettings stays null and reading ID then throws.
            TryGetComponent(out idSettings);
        }

        private void Start()
        {
            enemyStatusObservable.Find(showLifeGaugeState)
                .Subscribe(showState => { showBossLifeGauge.Value = showState; })
                .AddTo(this);
        }

        private void OnDestroy()
        {
            enemyStatusObservable = null;
            health = null;
        }
    }
}
