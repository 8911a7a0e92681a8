// Stand-in for Unity's colliders and Rigidbody: hold their settings and report world bounds; a non-kinematic body moves by its velocity and gravity, stopping on the world bounds of the non-trigger colliders it meets (no friction, bounce or rotation).
using System;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }

    public enum PhysicMaterialCombine
    {
        Average = 0,
        Minimum = 2,
        Multiply = 1,
        Maximum = 3
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }

        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        private PhysicMaterial instanceMaterial;

        static Collider()
        {
            TriggerMessages.Start();
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial sharedMaterial { get; set; }

        // Reading material makes a per-collider copy, as Unity does.
        public PhysicMaterial material
        {
            get
            {
                if (instanceMaterial == null)
                {
                    PhysicMaterial source = sharedMaterial ?? new PhysicMaterial("Default");
                    instanceMaterial = new PhysicMaterial(source.name + " (Instance)")
                    {
                        dynamicFriction = source.dynamicFriction,
                        staticFriction = source.staticFriction,
                        bounciness = source.bounciness,
                        frictionCombine = source.frictionCombine,
                        bounceCombine = source.bounceCombine
                    };
                    sharedMaterial = instanceMaterial;
                }
                return instanceMaterial;
            }
            set
            {
                instanceMaterial = value;
                sharedMaterial = value;
            }
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal bool IsQueryable => enabled && gameObject.activeInHierarchy;

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>
        /// Only the sphere overrides this, so a box or capsule answers with the nearest point of
        /// its world box. Unity finds that point on the collider's own shape, so rotated boxes and
        /// capsule ends give other points.
        /// </summary>
        public virtual Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return IsQueryable && Physics.CastAgainst(this, ray.origin, ray.direction, Vector3.zero, maxDistance, out hitInfo);
        }

        // World-space box around a local-space box, through the transform.
        internal Bounds LocalBoxToWorld(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 half = localSize * 0.5f;
            Bounds result = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 offset = new Vector3((corner & 1) == 0 ? -half.x : half.x, (corner & 2) == 0 ? -half.y : half.y, (corner & 4) == 0 ? -half.z : half.z);
                result.Encapsulate(transform.TransformPoint(localCenter + offset));
            }
            return result;
        }

        internal float MaxScale()
        {
            Vector3 scale = transform.lossyScale;
            return Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => LocalBoxToWorld(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale()));

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 worldCenter = transform.TransformPoint(center);
            float worldRadius = radius * MaxScale();
            Vector3 offset = position - worldCenter;
            return offset.magnitude <= worldRadius ? position : worldCenter + offset.normalized * worldRadius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * (radius * 2f);
                size[direction] = Math.Max(height, radius * 2f);
                return LocalBoxToWorld(center, size);
            }
        }
    }

    public class Rigidbody : Component
    {
        private Vector3 velocityValue;

        static Rigidbody()
        {
            TriggerMessages.Start();
        }

        private Vector3 angularVelocityValue;

        // A kinematic body keeps no velocity: what is set on it is dropped, as the engine does.
        public Vector3 velocity
        {
            get => velocityValue;
            set => velocityValue = isKinematic ? velocityValue : value;
        }

        public Vector3 angularVelocity
        {
            get => angularVelocityValue;
            set => angularVelocityValue = isKinematic ? angularVelocityValue : value;
        }
        public float mass { get; set; } = 1f;
        /// <summary>
        /// Simulate never reads drag, so it slows nothing here, unlike Unity's linear damping.
        /// </summary>
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// Simulate never reads this flag: a body with it off still stops on colliders, where Unity
        /// lets it pass through them.
        /// </summary>
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// Both moves set the transform at once, where Unity carries them out in the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        // One physics step: gravity is added, then the body moves axis by axis; a move into a non-trigger collider stops
        // at its surface and the velocity into it is dropped; a body of triggers alone passes through every collider.
        internal void Simulate(float deltaTime)
        {
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (useGravity)
            {
                velocityValue += Physics.gravity * deltaTime;
            }
            for (int axis = 0; axis < 3; axis++)
            {
                if (((int)constraints & (2 << axis)) != 0)
                {
                    velocityValue[axis] = 0f;
                }
            }
            Collider[] own = Array.FindAll(GetComponentsInChildren<Collider>(), collider => collider.attachedRigidbody == this && collider.IsQueryable && !collider.isTrigger);
            Collider[] obstacles = own.Length == 0 ? Array.Empty<Collider>() : Array.FindAll(Object.FindObjectsOfType<Collider>(), collider => collider.IsQueryable && !collider.isTrigger
                && collider.attachedRigidbody != this && !Physics.GetIgnoreLayerCollision(gameObject.layer, collider.gameObject.layer) && !Array.Exists(own, mine => Physics.IsIgnoredPair(mine, collider)));
            // A body found inside a collider (grown or placed there) is first pushed out the shortest way.
            foreach (Collider obstacle in obstacles)
            {
                Bounds other = obstacle.bounds;
                if (Across(Shape(own), other, -1))
                {
                    Physics.Separation(Shape(own), other, out Vector3 direction, out float depth);
                    transform.position += direction * depth;
                    if (Vector3.Dot(velocityValue, direction) < 0f)
                    {
                        velocityValue -= Vector3.Project(velocityValue, direction);
                    }
                }
            }
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float move = velocityValue[axis] * deltaTime;
                if (move == 0f)
                {
                    continue;
                }
                Bounds shape = own.Length == 0 ? default : Shape(own);
                bool blocked = false;
                foreach (Collider obstacle in obstacles)
                {
                    Bounds other = obstacle.bounds;
                    float gap = move > 0f ? other.min[axis] - shape.max[axis] : shape.min[axis] - other.max[axis];
                    if (gap > -Epsilon && gap < Math.Abs(move) && Across(shape, other, axis))
                    {
                        move = Math.Sign(move) * Math.Max(0f, gap);
                        blocked = true;
                    }
                }
                Vector3 step = Vector3.zero;
                step[axis] = move;
                transform.position += step;
                if (blocked)
                {
                    velocityValue[axis] = 0f;
                }
            }
        }

        static Bounds Shape(Collider[] own)
        {
            Bounds shape = own[0].bounds;
            foreach (Collider mine in own)
            {
                shape.Encapsulate(mine.bounds);
            }
            return shape;
        }

        const float Epsilon = 1E-04f;

        // Whether the two boxes overlap on every axis but the one moved along (on all, for -1).
        static bool Across(Bounds shape, Bounds other, int axis)
        {
            for (int each = 0; each < 3; each++)
            {
                if (each != axis && (shape.min[each] >= other.max[each] - Epsilon || shape.max[each] <= other.min[each] + Epsilon))
                {
                    return false;
                }
            }
            return true;
        }

        // A force changes the held velocity as one fixed step of it would; the physics step then moves the body by it.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float inverseMass = mass > 0f ? 1f / mass : 0f;
            velocityValue += mode switch
            {
                ForceMode.Force => force * (inverseMass * Time.fixedDeltaTime),
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force * inverseMass,
                _ => force
            };
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        /// <summary>
        /// The position is ignored, so no torque comes of it, where Unity also turns the body about
        /// its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        /// <summary>
        /// Does nothing, where Unity changes the angular velocity; nothing here turns a body in any
        /// case.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }

        public void Sleep()
        {
            velocityValue = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
        }

        /// <summary>
        /// Always false, even right after Sleep, where Unity reports a sleeping body as true.
        /// </summary>
        public bool IsSleeping() => false;

        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider own in GetComponentsInChildren<Collider>())
            {
                if (!own.IsQueryable || own.isTrigger)
                {
                    continue;
                }
                // Each collider is swept as its world box, where Unity sweeps the collider's own
                // shape.
                Bounds shape = own.bounds;
                if (Physics.ClosestCast(shape.center, shape.extents, direction, maxDistance, Physics.AllLayers, queryTriggerInteraction, this, out RaycastHit hit)
                    && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
