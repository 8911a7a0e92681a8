/*
 * Where damage comes from; None is 0, the value of an unset field.
 */
namespace Gardador.SBW
{
    public enum DamageSource
    {
        None,
        Player,
        Enemy,
        SnowBall,
        Gimmick,
    }
}
