/*
 * Holds the stage map's parts, portal lines and goal markers, and exposes them through read-only
 * interface views.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    public class StageMap : MonoBehaviour
    {
        public IReadOnlyList<IStageMapPartsSetter> StageMapPartsList => stageMapParts;
        public IReadOnlyList<IStageMapPortalLine> PortalLinesList => portalLines;
        public IStageMapGoalMarker GoalMarker => goalMarkers.FirstOrDefault();

        [SerializeField]
        private List<StageMapParts> stageMapParts = new();

        [SerializeField]
        private List<StageMapPortalLine> portalLines = new();

        [SerializeField]
        private List<StageMapGoalMarker> goalMarkers = new();

        /// <summary>
        /// Replaces the serialized lists with the components found under this object in hierarchy
        /// order. The search includes this object itself and skips inactive ones. GoalMarker then
        /// returns the first marker found, or null if there is none.
        /// </summary>
        public void Setup()
        {
            stageMapParts = transform.GetComponentsInChildren<StageMapParts>().ToList();
            portalLines = transform.GetComponentsInChildren<StageMapPortalLine>().ToList();
            goalMarkers = transform.GetComponentsInChildren<StageMapGoalMarker>().ToList();
        }
    }
}
