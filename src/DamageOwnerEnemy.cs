/*
 * Owner marker for enemy-caused damage; it carries no other data.
 */
namespace Gardador.SBW
{
    public class DamageOwnerEnemy : IDamageOwner
    {
        public DamageOwner Owner => DamageOwner.Enemy;
    }
}
