/*
 * Read-only coin count as a reactive property, so views can subscribe to changes.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface ISushiCoinHolder
    {
        IReadOnlyReactiveProperty<int> Count { get; }
    }
}
