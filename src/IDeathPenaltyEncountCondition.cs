/*
 * Exposes a reactive boolean reporting whether the death penalty encounter condition holds.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IDeathPenaltyEncountCondition
    {
        IReadOnlyReactiveProperty<bool> IsOnEncounting { get; }
    }
}
