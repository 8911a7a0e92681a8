/*
 * Reactive elapsed times for the whole stage and for the current area.
 */
using UniRx;

namespace Gardador.SBW
{

    public interface IStageElapsedTime
    {
        IReadOnlyReactiveProperty<float> StageElapsedTime { get; }
        IReadOnlyReactiveProperty<float> AreaElapsedTime { get; }
    }

}
