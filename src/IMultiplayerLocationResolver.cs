/*
 * Turns a warp point into a position, either for a given player or for the warp point alone.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>マルチプレイの配置用</summary>
    public interface IMultiplayerLocationResolver
    {
        Vector3 Resolve(Vector3 warpPoint, IPlayer player);
        Vector3 ResolveWarpPoint(Vector3 warpPoint);
    }
}
