// Stand-in for Unity's Animator and animation assets: parameters and the requested state are held and handed back; nothing animates.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum HumanBodyBones
    {
        Hips = 0
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = string.Empty;
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float normalizedTime, float length, float speed, bool loop)
        {
            this.fullPathHash = fullPathHash;
            this.shortNameHash = shortNameHash;
            this.tagHash = tagHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
            this.speed = speed;
            this.loop = loop;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public int nameHash => fullPathHash;
        public int tagHash { get; }
        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        /// <summary>
        /// Fixed at 1 in this stub, while Unity reports the current value of the state's speed
        /// multiplier parameter.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop { get; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash;
        public bool IsTag(string tag) => Animator.StringToHash(tag) == tagHash;
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; }
        public float weight { get; }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = string.Empty;
        public string stringParameter { get; set; } = string.Empty;
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public bool isFiredByAnimator { get; internal set; }
        public bool isFiredByLegacy { get; internal set; }
    }

    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// True only for a zero or negative length in this stub, while Unity calls a clip empty
        /// when it holds no curves.
        /// </summary>
        public bool empty => length <= 0f;

        public AnimationEvent[] events
        {
            get => eventList.ToArray();
            set
            {
                eventList.Clear();
                eventList.AddRange(value ?? Array.Empty<AnimationEvent>());
            }
        }

        public void AddEvent(AnimationEvent animationEvent) => eventList.Add(animationEvent);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = Array.Empty<AnimationClip>();
        public AnimatorControllerParameter[] parameters { get; set; } = Array.Empty<AnimatorControllerParameter>();
        public StateMachineBehaviour[] behaviours { get; set; } = Array.Empty<StateMachineBehaviour>();
    }

    public sealed class Avatar : Object
    {
        public bool isHuman { get; set; }
        public bool isValid { get; set; }
    }

    public sealed class AvatarMask : Object
    {
        public int transformCount { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, int> layerStates = new Dictionary<int, int>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get => keepAnimatorStateOnDisable; set => keepAnimatorStateOnDisable = value; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isHuman => avatar != null && avatar.isHuman;
        public bool isInitialized => runtimeAnimatorController != null;
        public bool hasBoundPlayables => false;
        /// <summary>
        /// Counts only the layers that have been given a weight, with a minimum of 1 once a
        /// controller is set, while Unity counts the layers defined in the controller.
        /// </summary>
        public int layerCount => runtimeAnimatorController != null ? Math.Max(1, layerWeights.Count) : 0;
        public int parameterCount => parameters.Length;

        public AnimatorControllerParameter[] parameters =>
            runtimeAnimatorController != null ? (AnimatorControllerParameter[])runtimeAnimatorController.parameters.Clone() : Array.Empty<AnimatorControllerParameter>();

        // A 32-bit FNV-1a hash of the UTF-8 name: stable for a name within and across runs.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261u;
            foreach (byte value in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                hash = (hash ^ value) * 16777619u;
            }
            return (int)hash;
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, while Unity moves the
        /// parameter toward it over time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float value) ? value : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => integers[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => integers.TryGetValue(id, out int value) ? value : 0;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool value) && value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger is a stored bool that stays true until ResetTrigger or Rebind, because nothing
        /// here consumes it, while Unity clears a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(int id) => bools[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => bools[id] = false;
        public bool IsParameterControlledByCurve(string name) => false;

        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float weight) ? weight : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        /// <summary>
        /// normalizedTime is ignored and a layer of -1 is stored as layer 0, while Unity searches
        /// the layers for the state and starts it at the given time.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => layerStates[Math.Max(0, layer)] = stateNameHash;
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer);
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateNameHash, layer);
        /// <summary>
        /// No blend takes place: the state switches at once and IsInTransition stays false, unlike
        /// Unity's timed transition.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateHashName, layer);

        /// <summary>
        /// True only for the state last played on that layer, while Unity reports whether the
        /// controller's layer contains the state at all.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => layerStates.TryGetValue(layerIndex, out int state) && state == stateID;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int state = layerStates.TryGetValue(layerIndex, out int hash) ? hash : 0;
            // normalizedTime and length stay 0 and both hashes hold the played state's hash, while
            // Unity advances the time and reports the full path and short name hashes separately.
            return new AnimatorStateInfo(state, state, 0, 0f, 0f, speed, false);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => Array.Empty<AnimatorClipInfo>();

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            T[] found = GetBehaviours<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            if (runtimeAnimatorController != null)
            {
                foreach (StateMachineBehaviour behaviour in runtimeAnimatorController.behaviours)
                {
                    if (behaviour is T typed)
                    {
                        found.Add(typed);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Always null in this stub, while Unity returns the bone's transform on a humanoid rig.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;

        public void Rebind()
        {
            floats.Clear();
            integers.Clear();
            bools.Clear();
            layerStates.Clear();
        }

        /// <summary>
        /// Empty body: nothing is evaluated, while Unity steps the animator forward by deltaTime.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        public void StopPlayback()
        {
        }
    }
}
