/*
 * How an enemy's death is handled: Normal, the default 0, or Immediately.
 */
namespace Gardador.SBW
{
    public enum EnemyDeadState
    {
        Normal,
        Immediately,
    }
}
