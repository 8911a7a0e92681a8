/*
 * Wraps a received damage together with a DamageResult created fresh for it.
 */
namespace Gardador.SBW
{
    public class RecievedDamage
    {
        public Damage Damage { get; private set; }
        public DamageResult Result { get; private set; }

        public RecievedDamage(Damage damage)
        {
            Damage = damage;
            Result = new DamageResult();
        }
    }
}
