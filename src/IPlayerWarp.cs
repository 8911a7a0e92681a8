/*
 * Reports whether warping is possible and whether a warp is under way.
 */
namespace Gardador.SBW
{
    public interface IPlayerWarp
    {
        bool CanWarp { get; }

        bool IsOnWarp { get; }
    }
}
