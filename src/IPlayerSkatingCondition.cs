/*
 * Reports whether the player is currently skating.
 */
namespace Gardador.SBW
{
    public interface IPlayerSkatingCondition
    {
        bool IsOnSkating { get; }
    }
}
