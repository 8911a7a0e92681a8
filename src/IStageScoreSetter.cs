/*
 * Adds resetting scores and adding a value to one player's score.
 */
namespace Gardador.SBW
{

    public interface IStageScoreSetter : IStageScore
    {
        void Reset();
        void AddScore(int playerID, int value);
    }

}
