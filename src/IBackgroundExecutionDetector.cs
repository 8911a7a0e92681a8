/*
 * Exposes IsOnBackGround as a read-only reactive bool.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IBackgroundExecutionDetector
    {
        IReadOnlyReactiveProperty<bool> IsOnBackGround { get; }
    }
}
