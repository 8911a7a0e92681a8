/*
 * Flag set of damage layers; each named layer has one bit, and All combines all four.
 */
namespace Gardador.SBW
{
    [System.Flags]
    public enum DamageLayer
    {
        None = 0,
        Player = 1 << 0,
        Enemy = 1 << 1,
        SnowBall = 1 << 2,
        Obstacle = 1 << 3,
        All = Player | Enemy | SnowBall | Obstacle,
    }
}
