// Stand-in for Cinemachine 2: a target group moves to its members' weighted centre, a virtual camera with the framing transposer keeps its place to its Follow target, the brain puts its camera on the live virtual camera; the rest holds what is set on it; nothing is blended or shaken.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;
    }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public float m_Time;

        /// <summary>
        /// BlendTime is always m_Time here, because this definition holds no blend style; in
        /// Cinemachine 2 the definition also has a style, and BlendTime is 0 when that style is
        /// Cut.
        /// </summary>
        public float BlendTime => m_Time;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public abstract Transform Follow { get; set; }
        public abstract Transform LookAt { get; set; }
        public bool PreviousStateIsValid { get; set; }

        // The enabled cameras, the last enabled last: of equal priority it is live, as the sequences that enable one to take over expect.
        static readonly List<CinemachineVirtualCameraBase> enabledCameras = new List<CinemachineVirtualCameraBase>();

        static CinemachineVirtualCameraBase()
        {
            EngineLoop.Resetting += enabledCameras.Clear;
        }

        internal static CinemachineVirtualCameraBase Live => enabledCameras.OrderBy(each => each.Priority).LastOrDefault();

        void OnEnable()
        {
            enabledCameras.Remove(this);
            enabledCameras.Add(this);
        }

        void OnDisable()
        {
            enabledCameras.Remove(this);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;
        public Transform m_LookAt;
        public LensSettings m_Lens;

        public override Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public override Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        // The pipeline components live on a child object, as in Cinemachine 2.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            Transform pipeline = transform.Find("cm");
            if (pipeline == null)
            {
                pipeline = new GameObject("cm").transform;
                pipeline.SetParent(transform, false);
            }
            // The new component is added beside any component already on the pipeline object.
            // Cinemachine 2 instead replaces the component at the same pipeline stage, so there a
            // virtual camera holds only one Body or one Aim component at a time.
            return pipeline.gameObject.AddComponent<T>();
        }

        // The framing transposer keeps the camera at its tracked offset from the Follow target.
        internal void FollowTarget()
        {
            CinemachineCustomFramingTransposer transposer = GetCinemachineComponent<CinemachineCustomFramingTransposer>();
            if (transposer != null && Follow != null)
            {
                transform.position = Follow.position + transposer.m_TrackedObjectOffset;
            }
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    // Not a Cinemachine 2 type: the project's own framing transposer, reached through `using Cinemachine`.
    public class CinemachineCustomFramingTransposer : CinemachineComponentBase
    {
        public Vector3 m_TrackedObjectOffset;
    }

    // After the scripts' LateUpdates, which move the cameras' targets.
    [DefaultExecutionOrder(100)]
    public class CinemachineBrain : MonoBehaviour
    {
        public enum UpdateMethod
        {
            FixedUpdate,
            LateUpdate,
            SmartUpdate,
            ManualUpdate
        }

        public enum BrainUpdateMethod
        {
            FixedUpdate,
            LateUpdate
        }

        public bool m_IgnoreTimeScale;
        public UpdateMethod m_UpdateMethod;
        public BrainUpdateMethod m_BlendUpdateMethod;
        public CinemachineBlendDefinition m_DefaultBlend;

        public bool IsBlending => false;

        /// <summary>
        /// This runs in LateUpdate whatever m_UpdateMethod and m_IgnoreTimeScale hold. It copies
        /// only position and rotation, so the live camera's m_Lens never reaches a Camera.
        /// Cinemachine's brain follows its update method and applies the lens each frame.
        /// </summary>
        void LateUpdate()
        {
            CinemachineVirtualCameraBase live = CinemachineVirtualCameraBase.Live;
            if (live != null)
            {
                (live as CinemachineVirtualCamera)?.FollowTarget();
                transform.SetPositionAndRotation(live.transform.position, live.transform.rotation);
            }
        }
    }

    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider m_BoundingVolume;

        /// <summary>
        /// The body is empty, and nothing keeps a camera inside m_BoundingVolume. Cinemachine's
        /// confiner limits the camera to that volume, and this call clears its cached path data so
        /// that a changed 2D shape is read again.
        /// </summary>
        public void InvalidatePathCache()
        {
        }
    }

    // Before the scripts' LateUpdates, which follow the group.
    [DefaultExecutionOrder(-100)]
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = Array.Empty<Target>();

        public bool IsEmpty => Array.TrueForAll(m_Targets, member => member.target == null || member.weight <= 0f);

        public void AddMember(Transform t, float weight, float radius)
        {
            List<Target> targets = new List<Target>(m_Targets);
            targets.Add(new Target { target = t, weight = weight, radius = radius });
            m_Targets = targets.ToArray();
        }

        public void RemoveMember(Transform t)
        {
            int index = FindMember(t);
            if (index >= 0)
            {
                List<Target> targets = new List<Target>(m_Targets);
                targets.RemoveAt(index);
                m_Targets = targets.ToArray();
            }
        }

        public int FindMember(Transform t)
        {
            return Array.FindIndex(m_Targets, member => member.target == t);
        }

        void LateUpdate()
        {
            Target[] members = Array.FindAll(m_Targets, member => member.target != null && member.weight > 0f);
            if (members.Length > 0)
            {
                // The group moves to the mean of its member positions, weighted by weight, and
                // radius is unused. For example, members at x 0 with weight 1 and at x 4 with
                // weight 3 give (0 + 12) / 4 = 3. In its default GroupCenter mode, Cinemachine
                // uses the centre of the members' bounding box instead.
                transform.position = members.Aggregate(Vector3.zero, (sum, member) => sum + member.target.position * member.weight) / members.Sum(member => member.weight);
            }
        }
    }

    [Serializable]
    public class CinemachineImpulseDefinition
    {
        /// <summary>
        /// This creates no event, so GenerateImpulse shakes no camera. In Cinemachine the
        /// definition raises an impulse, which impulse listeners on virtual cameras turn into
        /// camera motion.
        /// </summary>
        public void CreateEvent(Vector3 position, Vector3 velocity)
        {
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public CinemachineImpulseDefinition m_ImpulseDefinition = new CinemachineImpulseDefinition();
        public Vector3 m_DefaultVelocity;

        public void GenerateImpulse()
        {
            GenerateImpulse(m_DefaultVelocity);
        }

        public void GenerateImpulse(float force)
        {
            GenerateImpulse(m_DefaultVelocity * force);
        }

        public void GenerateImpulse(Vector3 velocity)
        {
            m_ImpulseDefinition.CreateEvent(transform.position, velocity);
        }
    }

    public class CinemachineImpulseManager
    {
        static CinemachineImpulseManager instance;

        static CinemachineImpulseManager()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static CinemachineImpulseManager Instance => instance ??= new CinemachineImpulseManager();

        public bool IgnoreTimeScale { get; set; }
    }
}
