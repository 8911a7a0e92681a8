/*
 * A ScriptableObject shared by scene objects that collects stage object transforms and occupy
 * points at runtime and relays a parameterless event. The lists are plain fields created on the
 * first add, so removals and the read-only views need at least one add beforehand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemyStageObjectReference")]
    public class EnemyStageObjectReference : ScriptableObject
    {
        List<Transform> stageObjects;
        public Transform StageObject
        {
            get
            {
                // Returns the first registered transform and needs at least one registration.
                return stageObjects[0];
            }
        }
        public IReadOnlyList<Transform> StageObjects
        {
            // AsReadOnly wraps the live list, so the view shows later adds and removals.
            get { return stageObjects.AsReadOnly(); }
        }

        private List<EnemyStageObjectOccupiable> occupyPoints;
        public IReadOnlyList<EnemyStageObjectOccupiable> OccupyPoints
        {
            get { return occupyPoints.AsReadOnly(); }
        }

        public void AddReference(Transform stageObject)
        {
            if (stageObjects == null)
            {
                stageObjects = new List<Transform>();
            }
            stageObjects.Add(stageObject);
        }
        public void RemoveReference(Transform stageObject)
        {
            stageObjects.Remove(stageObject);
        }

        public void AddOccupiable(EnemyStageObjectOccupiable occupiable)
        {
            if (occupyPoints == null)
            {
                occupyPoints = new List<EnemyStageObjectOccupiable>();
            }

            occupyPoints.Add(occupiable);
        }

        public void RemoveOccupiable(EnemyStageObjectOccupiable occupiable)
        {
            occupyPoints.Remove(occupiable);
        }

        /// <summary>
        /// InvokeEvent pushes one Unit to every current subscriber of OnEvent; later subscribers do
        /// not receive earlier events.
        /// </summary>
        private readonly Subject<Unit> eventSubject = new();

        public IObservable<Unit> OnEvent()
        {
            return eventSubject;
        }

        public void InvokeEvent()
        {
            eventSubject.OnNext(Unit.Default);
        }
    }
}
