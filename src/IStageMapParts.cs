/*
 * One area's part of the stage map: its transform, player icon point, area number, and a
 * conversion from a 3D area position to a 2D icon position.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageMapParts
    {
        Transform Transform { get; }
        Transform PlayerIconPoint { get; }
        int Area { get; }

        Vector2 GetIconPosition(Vector3 areaPlayerPos);
    }

}
