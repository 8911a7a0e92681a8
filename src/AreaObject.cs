/*
 * Scene component that describes one area: its start point, camera confiner, BGM starter, item
 * spawner, enemy wave spawner, event scenes and flags. On Awake it computes the area bounds from
 * the pathfinding recast graph and registers itself as the current area, and on destroy it
 * unregisters. Save and Load pass an AreaCondition to every injected IAreaConditionSave in list
 * order.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	public class AreaObject : MonoBehaviour, IAreaObject
	{
		[SerializeField] Transform startPoint;
		public Transform StartPoint => startPoint;
		[SerializeField] BoxCollider confinerVolume;
		public BoxCollider ConfinerVolume => confinerVolume;
		[SerializeField] BGMStarter bgmStarter;
		public BGMStarter BgmStarter => bgmStarter;
		[SerializeField] AreaItemSpawner itemSpawner;
		public AreaItemSpawner ItemSpawner => itemSpawner;
		[SerializeField] EnemyWaveSpawner enemyWaveSpawner;
		public IEnemyWaveSpawner EnemyWaveSpawner => enemyWaveSpawner;
		[SerializeField] AstarPath astarPath;

		[SerializeField] AreaEventSceneReference areaEventSceneReference;
		public AreaEventSceneReference EventScenes => areaEventSceneReference;

		[SerializeField] bool isBossArea;
		public bool IsBossArea => isBossArea;
		[SerializeField] bool useZoomCamera;
		public bool UseZoomCamera => useZoomCamera;

		[Inject] ICurrentAreaObjectSetter currentAreaObjectSetter;
		[Inject] System.Collections.Generic.List<IAreaConditionSave> areaConditionSaves;

		public Bounds AreaBounds { get; private set; }

		public Transform Root => transform;

		public void Save(AreaCondition condition)
		{
			foreach (var p in areaConditionSaves)
			{
				p.Save(condition);
			}
		}
		public void Load(AreaCondition condition)
		{
			foreach (var p in areaConditionSaves)
			{
				p.Load(condition);
			}
		}

		void Awake()
		{
			var recast = astarPath.data.recastGraph;

			// The bounds come from the recast graph's forced bounds center and size, not from any
			// collider.
			AreaBounds = new Bounds(recast.forcedBoundsCenter, recast.forcedBoundsSize);

			currentAreaObjectSetter.SetAreaObject(this);
		}

		void OnDestroy()
		{
			IAreaObject thisValue = this;

			// It clears only when it is still the current area, so an area that registered later
			// is not unset when this one is destroyed.
			if (currentAreaObjectSetter.Current == thisValue)
			{
				currentAreaObjectSetter.SetAreaObject(null);
			}

			currentAreaObjectSetter = null;

			areaConditionSaves = null;
		}
	}
}
