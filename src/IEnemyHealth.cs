/*
 * Exposes an enemy's maximum HP and its current HP as a reactive float.
 */
using Gardador.SBW;
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyHealth
    {
        float HpMax { get; }
        IReadOnlyReactiveProperty<float> Hp { get; }
    }
}
