/*
 * Computes enemy defeat score from enemy, damage and combo count, and gives the heal item score.
 */
namespace Gardador.SBW
{
    public interface IStageScoreSettings
    {
        int CalculateDefeatEnemyScore(EnemyID id, Damage damage, int comboCount);
        int HealItemScore { get; }
    }
}
