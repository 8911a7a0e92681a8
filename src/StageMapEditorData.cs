/*
 * Stores capture results per world and stage as an editor asset. Each stage records the scale it
 * used and its areas; each area records an icon sprite, world bounds and its portals; each portal
 * records a position, its two addresses and a goal flag. Lookup and replacement go by the world
 * and stage pair.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/StageMapEditorData")]
    public class StageMapEditorData : ScriptableObject
    {
        [SerializeField] private List<StageData> stageListData = new List<StageData>();
        public StageData GetStageData(int world, int stage)
        {
            // Returns the first entry for the pair, or null when there is none; SetStageData keeps
            // at most one entry per pair.
            return stageListData.Where(x => x.World == world && x.Stage == stage).FirstOrDefault();
        }

        public void SetStageData(StageData src)
        {
            // Removing matches before adding makes this an insert-or-replace, and re-sorting keeps
            // the list ordered by world, then stage. Example: with (1,2) and (2,1) stored, setting
            // (1,1) gives (1,1), (1,2), (2,1), and setting (1,2) again swaps out the old (1,2)
            // entry.
            stageListData.RemoveAll(x => x.World == src.World && x.Stage == src.Stage);
            stageListData.Add(src);
            stageListData = stageListData.OrderBy(x => x.World).ThenBy(x => x.Stage).ToList();
        }

        [Serializable]
        public class StageData
        {
            [SerializeField] private int world;
            [SerializeField] private int stage;
            [SerializeField] private float captureScaleUnit;
            [SerializeField] private List<AreaData> areaDataList;

            public int World => world;
            public int Stage => stage;
            public float CaptureScaleUnit => captureScaleUnit;
            public IReadOnlyList<AreaData> AreaDataList => areaDataList;

            /// <summary>
            /// The scale passed in is stored as the stage's capture scale; areas start empty and
            /// are appended in call order.
            /// </summary>
            public StageData(int world, int stage, float scaleUnit)
            {
                this.world = world;
                this.stage = stage;
                this.captureScaleUnit = scaleUnit;
                this.areaDataList = new List<AreaData>();
            }

            public void AddAreaData(AreaData data)
            {
                // Appends without checking the area number, so keeping area numbers unique is up
                // to the caller.
                areaDataList.Add(data);
            }
        }

        [Serializable]
        public class AreaData
        {
            [SerializeField] private int area;
            [SerializeField] private Sprite icon;
            [SerializeField] private Bounds areaBounds;
            [SerializeField] private List<PortalData> portalDataList;

            public int Area => area;
            public Sprite Icon => icon;
            public Bounds AreaBounds => areaBounds;
            public IReadOnlyList<PortalData> PortalDataList => portalDataList;

            public AreaData(int area, Sprite icon)
            {
                this.area = area;
                this.icon = icon;
                portalDataList = new List<PortalData>();
            }

            /// <summary>
            /// Bounds are set apart from construction and keep their default value until this is
            /// called.
            /// </summary>
            public void SetAreaBounds(Bounds bounds)
            {
                areaBounds = bounds;
            }

            public void AddPortalData(PortalData data)
            {
                portalDataList.Add(data);
            }
        }

        [Serializable]
        public class PortalData
        {
            [SerializeField] private Vector3 position;
            [SerializeField] private PortalAddress from;
            [SerializeField] private PortalAddress to;
            [SerializeField] private bool isGoal;

            public Vector3 Position => position;
            public PortalAddress From => from;
            public PortalAddress To => to;
            public bool IsGoal => isGoal;

            public PortalData(PortalAddress from, PortalAddress to, Vector3 position, bool isGoal)
            {
                this.from = from;
                this.to = to;
                this.position = position;
                this.isGoal = isGoal;
            }
        }
    }
}
