/*
 * One area of a stage: start point, confiner box, bounds, music starter, item and enemy wave
 * spawners, event scenes, boss and zoom camera flags, and saving or loading its condition.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IAreaObject
    {
        Transform StartPoint { get; }

        BoxCollider ConfinerVolume { get; }

        BGMStarter BgmStarter { get; }

        AreaItemSpawner ItemSpawner { get; }

        IEnemyWaveSpawner EnemyWaveSpawner { get; }

        AreaEventSceneReference EventScenes { get; }

        bool IsBossArea { get; }

        bool UseZoomCamera { get; }

        Bounds AreaBounds { get; }

        void Save(AreaCondition condition);

        void Load(AreaCondition condition);
    }
}
