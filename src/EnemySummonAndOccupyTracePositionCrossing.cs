/*
 * Action that summons enemies to occupy stage points as a traced transform sweeps past them around
 * this object. OnStart resolves the trace and summon transforms, gathers an occupiable component
 * from each referenced stage object, and records the signed horizontal angle between each point
 * and the trace direction. Every OnExecute recomputes those angles; a change of sign means the
 * trace crossed that point, which triggers one summon attempt for that point. While the trace lies
 * outside the spawnable cone in front, angles are only refreshed. OnExecute never finishes the
 * action itself.
 */
using Arbor;
using UnityEngine;
using Arbor.BehaviourTree;
using Zenject;
using System.Collections.Generic;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySummonAndOccupyTracePositionCrossing")]
    public class EnemySummonAndOccupyTracePositionCrossing : ActionBehaviour
    {
        /// <summary>
        /// Per-point record holding the last measured angle and whether a spawn attempt has already
        /// been made since OnStart.
        /// </summary>
        private class Content
        {
            public EnemyStageObjectOccupiable Point;
            public float Angle;
            public bool Spawned;

            public Content(EnemyStageObjectOccupiable point, float angle)
            {
                Point = point;
                Angle = angle;
            }
        }

        [SerializeField]
        private FlexibleFloat spawnableAngle = new FlexibleFloat(180);

        [SerializeField]
        private FlexibleField<EnemyTransformId> tracePointId;

        [SerializeField]
        private FlexibleField<EnemyTransformId> summonPointId;

        [SerializeField]
        private FlexibleField<EnemyStageObjectReference> occupyPointReference;

        [SerializeField]
        private FlexibleField<EnemySpawnObject> summonEnemy;

        [Inject]
        private IEnemyTransformFinder modelTransformFinder;

        [Inject]
        private IEnemySummoner summoner;

        private List<Content> occupyPoints = new(8);
        private Transform spawnPoint;
        private Transform tracePoint;

        /// <summary>
        /// Signed angle in degrees around world up, from the point's direction to the trace's
        /// direction, both seen from this object with height removed, so only the horizontal
        /// bearing counts.
        /// </summary>
        float GetAngle(EnemyStageObjectOccupiable point)
        {
            var myPos = transform.position;
            var prevDirection = tracePoint.transform.position - myPos;
            var newDirection = point.transform.position - myPos;

            prevDirection.y = 0;
            newDirection.y = 0;

            return Vector3.SignedAngle(newDirection, prevDirection, Vector3.up);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        protected override void OnStart()
        {
            tracePoint = modelTransformFinder.FindTransform(tracePointId.value);
            spawnPoint = modelTransformFinder.FindTransform(summonPointId.value);

            occupyPoints.Clear();
            foreach (var obj in occupyPointReference.value.StageObjects)
            {
                var occupiable = obj.GetComponent<EnemyStageObjectOccupiable>();
                occupyPoints.Add(new Content(occupiable, GetAngle(occupiable)));
            }
        }

        protected override void OnExecute()
        {
            var myPos = transform.position;
            // Example: spawnableAngle 180 allows traces up to 90 degrees off forward. At 100
            // degrees the angles are only refreshed, so a sweep made outside the cone is not
            // reported as a crossing later.
            var isOverAngle = Vector3.Angle(tracePoint.transform.position - myPos, this.transform.forward) > spawnableAngle.value / 2;
            if (isOverAngle)
            {
                foreach (var point in occupyPoints)
                {
                    var newAngle = GetAngle(point.Point);

                    point.Angle = newAngle;
                }
                return;
            }

            foreach (var point in occupyPoints)
            {
                var newAngle = GetAngle(point.Point);

                // Example: a point that was at +10 degrees last time and is at -5 now has changed
                // sign and counts as crossed.
                var isCrossing = Mathf.Sign(newAngle) != Mathf.Sign(point.Angle);

                if (isCrossing && !point.Spawned)
                {
                    SpawnPoint(point.Point);
                    // Spawned is set even when SpawnPoint returns early, so each point gets one
                    // attempt per run; OnStart rebuilds the list with fresh records.
                    point.Spawned = true;
                }

                point.Angle = newAngle;
            }
        }

        /// <summary>
        /// Summons only when the point is free, a summon transform was found and the summoner
        /// allows it; the new enemy then claims the point through its EnemyStageObjectOccupier.
        /// </summary>
        private void SpawnPoint(EnemyStageObjectOccupiable point)
        {
            var oldPoint = point.IsOccupied();
            if (oldPoint)
            {
                return;
            }

            if (spawnPoint == null)
            {
                return;
            }

            if (!summoner.IsSummonable())
            {
                return;
            }

            var enemy = summoner.Summon(summonEnemy.value, spawnPoint.position, spawnPoint.rotation);
            var occupier = enemy.GetComponent<EnemyStageObjectOccupier>();

            occupier.SetOccupy(point);
        }
    }
}
