/*
 * Supplies coin multipliers, one chosen by world number and one by difficulty.
 */
namespace Gardador.SBW
{
    public interface ISushiCoinMultiplierSettings
    {
        float GetScoreMultiplier(int world);

        float GetCoinMultiplierByDifficulty(DifficultyType difficulty);
    }
}
