/*
 * Computes a float damage value from an enemy damage message.
 */
namespace Gardador.SBW
{
    public interface IEnemyDamageCalculator
    {
        float CalculateDamage(IEnemyDamageMessage damageMessage);
    }
}
