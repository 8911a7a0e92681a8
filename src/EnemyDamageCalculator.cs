/*
 * Computes final enemy damage by passing the message's DamageAmount through the registered
 * modifiers in the order they were added, each receiving the previous result. With no modifiers,
 * the raw amount is returned unchanged.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class EnemyDamageCalculator : IEnemyDamageModifiable, IEnemyDamageCalculator
    {
        private readonly List<IEnemyDamageModifier> modifiers = new();

        public void AddEnemyDamageModifier(IEnemyDamageModifier modifier)
        {
            modifiers.Add(modifier);
        }

        public void RemoveEnemyDamageModifier(IEnemyDamageModifier modifier)
        {
            modifiers.Remove(modifier);
        }

        public float CalculateDamage(IEnemyDamageMessage damageMessage)
        {
            var damage = damageMessage.DamageAmount;
            foreach (var modifier in modifiers)
            {
                damage = modifier.CalculateDamage(damageMessage, damage);
            }

            return damage;
        }
    }
}
