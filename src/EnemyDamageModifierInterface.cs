/*
 * Declares damage modifiers that take a message and the damage so far and return an adjusted
 * float, and a modifiable host that registers and unregisters them.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// ダメージを修正する機能
    /// </summary>
    public interface IEnemyDamageModifier
    {
        /// <summary>
        /// Receiving currentDamage lets modifiers be chained, each one working on the value the
        /// previous one returned.
        /// </summary>
        float CalculateDamage(IEnemyDamageMessage damageMessage, float currentDamage);
    }

    public interface IEnemyDamageModifiable
    {
        void AddEnemyDamageModifier(IEnemyDamageModifier modifier);

        void RemoveEnemyDamageModifier(IEnemyDamageModifier modifier);
    }
}
