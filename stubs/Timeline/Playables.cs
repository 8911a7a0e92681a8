// Stand-in for Unity's Playables: graphs, playables and behaviours hold what is built on them; nothing evaluates them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public interface INotification
    {
        PropertyName id { get; }
    }

    public interface INotificationReceiver
    {
        void OnNotify(Playable origin, INotification notification, object context);
    }

    public interface IPlayableBehaviour
    {
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    internal sealed class PlayableNode
    {
        internal readonly List<(PlayableNode Input, float Weight)> Inputs = new List<(PlayableNode, float)>();
        internal IPlayableBehaviour Behaviour;
        internal double Time;
        internal double Duration = double.MaxValue;
        internal PlayState PlayState = PlayState.Playing;
    }

    public struct PlayableHandle
    {
        internal PlayableNode Node;

        public bool IsValid()
        {
            return Node != null;
        }
    }

    public struct PlayableGraph
    {
        internal List<PlayableNode> Nodes;

        public static PlayableGraph Create()
        {
            return Create(null);
        }

        public static PlayableGraph Create(string name)
        {
            return new PlayableGraph { Nodes = new List<PlayableNode>() };
        }

        public bool IsValid()
        {
            return Nodes != null;
        }

        /// <summary>
        /// Only this copy of the graph becomes invalid: other copies keep their node list and the
        /// handles of its nodes stay valid, whereas in Unity destroying a graph invalidates every
        /// copy and its playables.
        /// </summary>
        public void Destroy()
        {
            Nodes = null;
        }

        internal PlayableHandle AddNode(IPlayableBehaviour behaviour, int inputCount)
        {
            PlayableNode node = new PlayableNode { Behaviour = behaviour };
            for (int index = 0; index < inputCount; index++)
            {
                node.Inputs.Add((null, 0f));
            }
            Nodes?.Add(node);
            return new PlayableHandle { Node = node };
        }
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        readonly PlayableHandle handle;

        internal Playable(PlayableHandle handle)
        {
            this.handle = handle;
        }

        public static Playable Null => default;

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(graph.AddNode(null, inputCount));
        }

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public bool Equals(Playable other)
        {
            return handle.Node == other.handle.Node;
        }
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableHandle handle;

        ScriptPlayable(PlayableHandle handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Neither overload calls the behaviour's OnPlayableCreate, which Unity calls when it
        /// creates the playable.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(graph.AddNode(new T(), inputCount));
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template is ICloneable cloneable ? (T)cloneable.Clone() : template ?? new T();
            return new ScriptPlayable<T>(graph.AddNode(behaviour, inputCount));
        }

        public T GetBehaviour()
        {
            return handle.Node?.Behaviour as T;
        }

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.handle);
        }
    }

    public static class PlayableExtensions
    {
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().IsValid();
        }

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().Node?.Inputs.Count ?? 0;
        }

        /// <summary>
        /// Nothing here connects inputs, so each slot's Input stays null and this gives a playable
        /// that is not valid.
        /// </summary>
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            return new Playable(new PlayableHandle { Node = playable.GetHandle().Node?.Inputs[inputIndex].Input });
        }

        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            PlayableNode node = playable.GetHandle().Node;
            return node != null && inputIndex >= 0 && inputIndex < node.Inputs.Count ? node.Inputs[inputIndex].Weight : 0f;
        }

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            PlayableNode node = playable.GetHandle().Node;
            node.Inputs[inputIndex] = (node.Inputs[inputIndex].Input, weight);
        }

        public static double GetTime<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().Node?.Time ?? 0d;
        }

        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.GetHandle().Node.Time = value;
        }

        public static double GetDuration<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().Node?.Duration ?? 0d;
        }

        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.GetHandle().Node.Duration = value;
        }

        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable
        {
            return playable.GetHandle().Node?.PlayState ?? PlayState.Paused;
        }
    }

    public struct PlayableOutput
    {
        internal Object UserData;

        public Object GetUserData()
        {
            return UserData;
        }

        public void SetUserData(Object value)
        {
            UserData = value;
        }
    }

    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveSpeed { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
        public PlayableOutput output { get; internal set; }

        // Stand-in only: the frame a test hands to a behaviour, with the object bound to the track.
        public static FrameData StandInCreate(float deltaTime, float weight, Object userData, PlayState effectivePlayState = PlayState.Playing)
        {
            return new FrameData { deltaTime = deltaTime, weight = weight, effectiveSpeed = 1f, effectivePlayState = effectivePlayState, output = new PlayableOutput { UserData = userData } };
        }
    }

    /// <summary>
    /// The graph here never calls these methods, unlike Unity, which calls them while the graph
    /// plays.
    /// </summary>
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void OnGraphStop(Playable playable)
        {
        }

        public virtual void OnPlayableCreate(Playable playable)
        {
        }

        public virtual void OnPlayableDestroy(Playable playable)
        {
        }

        public virtual void OnBehaviourPlay(Playable playable, FrameData info)
        {
        }

        public virtual void OnBehaviourPause(Playable playable, FrameData info)
        {
        }

        public virtual void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual double duration => double.PositiveInfinity;

        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
