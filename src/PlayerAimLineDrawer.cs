/*
 * Draws the kick prediction line every frame while the player aims. It picks between a line that
 * follows the ground and a ballistic arc. A per-frame update first hides the landing marker. Then,
 * only while aiming, it builds a point list: either by stepping downward raycasts forward across
 * the ground, or by sampling a gravity trajectory with sphere casts between samples. Both paths
 * reuse the same points list and pass it to the injected dotted line drawer. Only the arc path
 * moves and shows the marker instance, which Awake creates and OnDestroy destroys.
 */
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// キック時に予測線を描写するクラス
    /// </summary>
    public class PlayerAimLineDrawer : MonoBehaviour
    {
        /// <summary>
        /// Prefab instantiated once in Awake; afterwards only that instance is moved, scaled and
        /// shown.
        /// </summary>
        [SerializeField] private PlayerKickPointMarker markerPrefab;
        private readonly CompositeDisposable brokenDisposables = new CompositeDisposable();

        [SerializeField] private PlayerAim playerAim;
        [Inject] private IDottedPredictionLineDrawer lineDrawer;
        [Inject] private IPlayerParameters playerParameters;

        [Header("平行キック予測線パラメータ")]
        [SerializeField] private float raycastInterval = 0.5f;
        [SerializeField] private float maxLineLength = 5f;
        [SerializeField] private float maxSlopeDegree = 45f;

        [Header("アッパーキック予測線パラメータ")]
        [SerializeField] private float timeStep = 0.2f;

        private List<Vector3> points = new List<Vector3>();
        private LayerMask groundLayerMask;
        private PlayerKickPointMarker hitPointMarker;
        /// <summary>
        /// Fixed-size buffers for the non-allocating overlap and sphere cast queries in the arc
        /// path, so each query reports at most 4 results.
        /// </summary>
        private Collider[] trailHitDetections = new Collider[4];
        private RaycastHit[] trailRaycastHitDetections = new RaycastHit[4];
        private LayerMask trailHitLayer;

        private void Awake()
        {
            // The ground line tests only the Ground layer, while the arc below also stops on the
            // Obstacle and IgnorePenetrationBallOnly layers.
            groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
            hitPointMarker = Instantiate(markerPrefab);
            trailHitLayer = 1 << LayerMask.NameToLayer("Ground");
            trailHitLayer |= (1 << LayerMask.NameToLayer("Obstacle"));
            trailHitLayer |= (1 << LayerMask.NameToLayer("IgnorePenetrationBallOnly"));
        }

        private void Start()
        {
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    var isOnAim = playerAim.IsOnAim.Value;

                    // Hiding comes before the aim check, so the marker stays hidden when aiming is
                    // off or the forward line is drawn. Only the arc path shows it again, later in
                    // the same frame.
                    hitPointMarker.Hide();

                    if (!isOnAim)
                    {
                        return;
                    }

                    if (playerAim.IsForwardAim)
                    {
                        DrawHorizontalLine();
                    }
                    else
                    {
                        DrawVerticalLine();
                    }
                });
        }

        private void DrawHorizontalLine()
        {
            points.Clear();

            // Rays start 3 units above the aimed object and reach 10 units down, so ground more
            // than 7 units below the object is not found.
            var rayOrigin = playerAim.AimableObj.FieldObject.transform.position + Vector3.up * 3f;
            // Number of rays: e.g. 5 / 0.5 gives 10 rays at offsets 0, 0.5 … 4.5 along the
            // player's forward direction.
            var rayInterval = Mathf.FloorToInt(maxLineLength / raycastInterval);
            var unit = transform.forward;
            var offset = Vector3.up * 0.05f;
            for (int i = 0; i < rayInterval; i++)
            {
                // A miss ends the line, so a gap or a deep drop cuts it short; if the very first
                // ray misses, an empty array is drawn.
                if (!Physics.Raycast(rayOrigin + unit * raycastInterval * i, Vector3.down, out var hit, 10f, groundLayerMask, QueryTriggerInteraction.Ignore))
                {
                    break;
                }

                var impactPoint = hit.point;
                
                //次に追加する座標と前の座標の差が一定以上の時は追加しない
                if (i >= 2)
                {
                    // Indexes line up because the loop stops at the first rejected sample, so
                    // points[i-1] is the last accepted point. A bend between successive segments
                    // above maxSlopeDegree ends the line rather than skipping that one point.
                    var prevVector = points[i - 1] - points[i - 2];
                    var nextVector = impactPoint - points[i - 1];
                    var angle = Mathf.Acos(Vector3.Dot(prevVector.normalized, nextVector.normalized)) * Mathf.Rad2Deg;
                    if (angle > maxSlopeDegree)
                    {
                        break;
                    }
                }
                
                // Each stored point is raised 0.05 above the hit, and the angle test above
                // compares these raised points.
                points.Add(hit.point + offset);
            }
            // raycastInterval is passed as the drawer's second argument here and in the arc path
            // alike.
            lineDrawer.Draw(points.ToArray(), raycastInterval);
        }

        private void DrawVerticalLine()
        {
            points.Clear();
            // 1: 開始座標，速度，重力を得る．
            var start = playerAim.AimableObj.FieldObject.transform.position;
            var velocity = playerAim.GetVerticalAimKickForce();
            var acceleration = playerAim.AimableObj.Gravity;
            var colliderRadius = playerAim.AimableObj.AimRadius;
            var damageMultiplier = playerParameters.BurstCondition.BurstRadiusMultiplier;
            // The marker scale is the aimed object's damage circle radius, times the burst
            // multiplier, doubled.
            var damageRadius = playerAim.AimableObj.DamageCircleRadius * damageMultiplier * 2f;
            var impactPoint = playerAim.ImpactPoint;
            var distance = Vector2.Distance(
                new Vector2(start.x, start.z),
                new Vector2(impactPoint.x, impactPoint.z)
            );
            var t = new Vector2(velocity.x, velocity.z);
            // Sample count covers the horizontal flight time to the aim point. E.g. distance 6,
            // horizontal speed 3 and step 0.2 give ceil(10) + 1 = 11 samples, at t = 0 … 2.0.
            var iteration = Mathf.CeilToInt(distance / t.magnitude / timeStep) + 1;
            bool isHit = false;
            for (int i = 0; i < iteration; i++)
            {
                var t_i = timeStep * i;
                // Constant-acceleration position p = start + v·t + a·t²/2, using the aimed
                // object's own gravity.
                var point = (0.5f) * acceleration * Mathf.Pow(t_i, 2f) + velocity * t_i;
                point += start;

                if (i <= 0)
                {
                    // The first sample only checks whether the starting sphere already overlaps
                    // something; if it does, the arc stops at its origin.
                    isHit = Physics.OverlapSphereNonAlloc(point, colliderRadius, trailHitDetections, trailHitLayer, QueryTriggerInteraction.Ignore) > 0;
                }
                else
                {
                    var prevPoint = points[i - 1];
                    var dir = point - prevPoint;
                    // Later samples sweep a sphere of the aim radius from the previous point, so
                    // geometry between samples is still caught. On a hit, the first returned hit
                    // point replaces the sample and the loop ends.
                    isHit = Physics.SphereCastNonAlloc(prevPoint, colliderRadius, dir.normalized,
                        trailRaycastHitDetections, dir.magnitude, trailHitLayer, QueryTriggerInteraction.Ignore) > 0;
                    point = isHit ? trailRaycastHitDetections[0].point : point;
                }

                points.Add(point);

                if (isHit)
                {
                    break;
                }
            }

            lineDrawer.Draw(points.ToArray(), raycastInterval);

            // 着弾地点のマーカー表示
            hitPointMarker.transform.position = points.LastOrDefault();
            hitPointMarker.SetHitPointActive(true);
            hitPointMarker.SetExplosionAreaActive(isHit);
            hitPointMarker.Show();
            hitPointMarker.SetScale(damageRadius);
        }

        private void OnDestroy()
        {
            // The marker lives as its own scene object, so it is destroyed explicitly together
            // with this component.
            if (hitPointMarker != null)
            {
                Destroy(hitPointMarker.gameObject);
                hitPointMarker = null;
            }

            brokenDisposables.Dispose();
        }
    }
}
