/*
 * Warps to an area by world, stage and area, or from one portal to another, and keeps the last
 * warped portal address.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IAreaWarpSequence
    {
        PortalAddress LastWarpedPortalAddress { get; }

        UniTask ExecuteWarpArea(int world, int stage, int area);

        UniTask ExecuteWarpPortal(PortalAddress from, PortalAddress to);
    }
}
