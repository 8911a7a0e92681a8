// Stand-in for Unity's physics queries: they test the world bounds of the enabled colliders that exist (a box approximation); the physics step that moves bodies and sends messages is in Triggers.cs.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => hitCollider;
        public Transform transform => hitCollider != null ? hitCollider.transform : null;
        public Rigidbody rigidbody => hitCollider != null ? hitCollider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
            this.separation = separation;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public float separation { get; }
    }

    public class Collision
    {
        private readonly ContactPoint[] contactPoints;

        public Collision()
        {
            contactPoints = Array.Empty<ContactPoint>();
        }

        internal Collision(Collider collider, Vector3 relativeVelocity, Vector3 impulse, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.impulse = impulse;
            contactPoints = contacts ?? Array.Empty<ContactPoint>();
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public int contactCount => contactPoints.Length;
        public ContactPoint[] contacts => (ContactPoint[])contactPoints.Clone();
        public ContactPoint GetContact(int index) => contactPoints[index];

        public int GetContacts(ContactPoint[] contacts)
        {
            int count = Math.Min(contacts.Length, contactPoints.Length);
            Array.Copy(contactPoints, contacts, count);
            return count;
        }
    }

    public struct PhysicsScene
    {
        public bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    }

    public static class PhysicsSceneExtensions
    {
        /// <summary>
        /// Returns default for every scene, so a scene that has its own local physics scene in
        /// Unity still queries the one shared collider set here.
        /// </summary>
        public static PhysicsScene GetPhysicsScene(this Scene scene) => default;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        private static readonly bool[,] ignoredLayerPairs = new bool[32, 32];
        private static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            EngineLoop.Resetting += () =>
            {
                Array.Clear(ignoredLayerPairs);
                ignoredPairs.Clear();
                gravity = new Vector3(0f, -9.81f, 0f);
                autoSimulation = true;
                queriesHitTriggers = true;
            };
        }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }
        public static float defaultContactOffset { get; set; } = 0.01f;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayerPairs[layer1, layer2] = ignore;
            ignoredLayerPairs[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayerPairs[layer1, layer2];

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add((collider1, collider2));
                ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }

        internal static bool IsIgnoredPair(Collider collider1, Collider collider2) => ignoredPairs.Count > 0 && ignoredPairs.Contains((collider1, collider2));

        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction interaction)
        {
            bool hitTriggers = interaction == QueryTriggerInteraction.Collide || (interaction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.IsQueryable && (layerMask & (1 << collider.gameObject.layer)) != 0 && (hitTriggers || !collider.isTrigger))
                {
                    yield return collider;
                }
            }
        }

        // Sweeps a box of the given half extents (zero for a ray) against one collider's bounds;
        // shapes that start inside are not hit, as in Unity's casts.
        internal static bool CastAgainst(Collider collider, Vector3 origin, Vector3 direction, Vector3 halfExtents, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            direction = direction.normalized;
            if (direction == Vector3.zero)
            {
                return false;
            }
            Bounds target = collider.bounds;
            Bounds expanded = new Bounds(target.center, target.size + halfExtents * 2f);
            if (expanded.Contains(origin) || !expanded.IntersectRay(new Ray(origin, direction), out float distance) || distance > maxDistance)
            {
                return false;
            }
            Vector3 centerAtHit = origin + direction * distance;
            Vector3 normal = Vector3.zero;
            Vector3 offset = centerAtHit - expanded.center;
            Vector3 extents = expanded.extents;
            int axis = 0;
            float best = -1f;
            for (int index = 0; index < 3; index++)
            {
                float ratio = extents[index] > 0f ? Math.Abs(offset[index]) / extents[index] : 0f;
                if (ratio > best)
                {
                    best = ratio;
                    axis = index;
                }
            }
            // The normal is always one of the six axis directions of the expanded box, unlike
            // Unity, where it follows the surface actually hit, such as the curve of a sphere or
            // capsule collider.
            normal[axis] = Math.Sign(offset[axis]);
            hit = new RaycastHit { point = target.ClosestPoint(centerAtHit), normal = normal, distance = distance, hitCollider = collider };
            return true;
        }

        private static List<RaycastHit> CastAll(Vector3 origin, Vector3 halfExtents, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction interaction, Rigidbody exclude = null)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Candidates(layerMask, interaction))
            {
                if (exclude != null && collider.attachedRigidbody == exclude)
                {
                    continue;
                }
                if (CastAgainst(collider, origin, direction, halfExtents, maxDistance, out RaycastHit hit))
                {
                    hits.Add(hit);
                }
            }
            // Hits come back nearest first here. Unity's RaycastAll and the NonAlloc casts make no
            // promise about order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool ClosestCast(Vector3 origin, Vector3 halfExtents, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction interaction, Rigidbody exclude, out RaycastHit hitInfo)
        {
            List<RaycastHit> hits = CastAll(origin, halfExtents, direction, maxDistance, layerMask, interaction, exclude);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            int count = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        private static Vector3 CapsuleHalfExtents(Vector3 point1, Vector3 point2, float radius) =>
            new Vector3(Math.Abs(point1.x - point2.x) * 0.5f + radius, Math.Abs(point1.y - point2.y) * 0.5f + radius, Math.Abs(point1.z - point2.z) * 0.5f + radius);

        private static Vector3 OrientedHalfExtents(Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 x = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 y = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 z = orientation * new Vector3(0f, 0f, halfExtents.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            ClosestCast(origin, Vector3.zero, direction, maxDistance, layerMask, queryTriggerInteraction, null, out _);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            ClosestCast(origin, Vector3.zero, direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CastAll(origin, Vector3.zero, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(CastAll(origin, Vector3.zero, direction, maxDistance, layerMask, queryTriggerInteraction), results);

        /// <summary>
        /// The sphere is swept as a cube of half size radius, so it can hit near box corners and
        /// edges where Unity's true sphere passes by. With radius 1, the cube's corner reaches
        /// about 0.73 further than the sphere along a diagonal.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            ClosestCast(origin, Vector3.one * radius, direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(CastAll(origin, Vector3.one * radius, direction, maxDistance, layerMask, queryTriggerInteraction), results);

        /// <summary>
        /// The capsule becomes the axis-aligned box around both end spheres, so a tilted capsule
        /// sweeps far more volume than in Unity. For example, p1 (0,0,0), p2 (1,1,0) and radius 0.5
        /// give half extents (1, 1, 0.5).
        /// </summary>
        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            ClosestCast((p1 + p2) * 0.5f, CapsuleHalfExtents(p1, p2, radius), direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);

        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CapsuleCast(p1, p2, radius, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(CastAll((point1 + point2) * 0.5f, CapsuleHalfExtents(point1, point2, radius), direction, maxDistance, layerMask, queryTriggerInteraction), results);

        private static List<Collider> OverlapBounds(Bounds area, Func<Collider, bool> test, int layerMask, QueryTriggerInteraction interaction)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Candidates(layerMask, interaction))
            {
                if (collider.bounds.Intersects(area) && test(collider))
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        private static List<Collider> SphereOverlaps(Vector3 position, float radius, int layerMask, QueryTriggerInteraction interaction) =>
            OverlapBounds(new Bounds(position, Vector3.one * (radius * 2f)), collider => collider.bounds.SqrDistance(position) <= radius * radius, layerMask, interaction);

        private static List<Collider> CapsuleOverlaps(Vector3 point0, Vector3 point1, float radius, int layerMask, QueryTriggerInteraction interaction) =>
            OverlapBounds(new Bounds((point0 + point1) * 0.5f, CapsuleHalfExtents(point0, point1, radius) * 2f), collider => SegmentDistance(collider.bounds, point0, point1) <= radius, layerMask, interaction);

        // Distance from a segment to a box, by sampling the segment finely enough for gameplay-sized shapes.
        private static float SegmentDistance(Bounds box, Vector3 point0, Vector3 point1)
        {
            int steps = Math.Max(1, Math.Min(64, (int)((point1 - point0).magnitude / 0.05f)));
            float best = float.PositiveInfinity;
            for (int step = 0; step <= steps; step++)
            {
                best = Math.Min(best, box.SqrDistance(Vector3.Lerp(point0, point1, step / (float)steps)));
            }
            return (float)Math.Sqrt(best);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereOverlaps(position, radius, layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(SphereOverlaps(position, radius, layerMask, queryTriggerInteraction), results);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereOverlaps(position, radius, layerMask, queryTriggerInteraction).Count > 0;

        /// <summary>
        /// The rotated box is replaced by the axis-aligned box that encloses it, and every
        /// candidate whose bounds touch that box passes. Colliders lying only in the corners the
        /// rotation leaves empty are reported, which Unity's oriented test would not do.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            OverlapBounds(new Bounds(center, OrientedHalfExtents(halfExtents, Normalized(orientation)) * 2f), collider => true, layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(OverlapBounds(new Bounds(center, OrientedHalfExtents(halfExtents, Normalized(orientation)) * 2f), collider => true, layerMask, queryTriggerInteraction), results);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CapsuleOverlaps(point0, point1, radius, layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(CapsuleOverlaps(point0, point1, radius, layerMask, queryTriggerInteraction), results);

        private static Quaternion Normalized(Quaternion rotation) => rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f ? Quaternion.identity : rotation;

        // Separation of the two colliders' world boxes, moved to the given poses, along the axis of least overlap.
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = 0f;
            if (colliderA == null || colliderB == null)
            {
                return false;
            }
            Bounds a = colliderA.bounds;
            Bounds b = colliderB.bounds;
            // Only the positions move the bounds; rotationA and rotationB are ignored, unlike
            // Unity, which also places each collider at the given rotation.
            a.center += positionA - colliderA.transform.position;
            b.center += positionB - colliderB.transform.position;
            if (!a.Intersects(b))
            {
                return false;
            }
            Separation(a, b, out direction, out distance);
            return distance > 0f;
        }

        // The direction moving box a out of box b along the axis of least overlap, and how far.
        internal static void Separation(Bounds a, Bounds b, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float pushPositive = b.max[axis] - a.min[axis];
                float pushNegative = a.max[axis] - b.min[axis];
                float push = Math.Min(pushPositive, pushNegative);
                if (push < distance)
                {
                    distance = push;
                    direction = Vector3.zero;
                    direction[axis] = pushPositive < pushNegative ? 1f : -1f;
                }
            }
        }
    }
}
