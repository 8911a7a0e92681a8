/*
 * Reactive total score, a separate count-up total, and a per-player score lookup.
 */
using UniRx;

namespace Gardador.SBW
{

    public interface IStageScore
    {
        IReadOnlyReactiveProperty<int> TotalScore { get; }
        IReadOnlyReactiveProperty<int> CountUpTotalScore { get; }
        int GetScore(int playerID);
    }

}
