/*
 * Boss data for the UI: life gauge visibility flag, health and enemy id.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IBossEnemyUIModel
    {
        IReadOnlyReactiveProperty<bool> ShowBossLifeGauge { get; }

        IEnemyHealth Health { get; }

        EnemyID ID { get; }
    }
}
