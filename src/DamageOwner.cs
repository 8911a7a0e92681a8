/*
 * Which side a damage belongs to: Player is 0, Enemy is 1.
 */
namespace Gardador.SBW
{
    public enum DamageOwner
    {
        Player,
        Enemy,
    }
}
