// Stand-in for Unity's Timeline assets: tracks hold clips (start, duration, asset) and a timeline's duration is its last clip's end; nothing is evaluated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = Looping | Extrapolation | ClipIn | SpeedMultiplier | Blending
    }

    [Flags]
    public enum TrackBindingFlags
    {
        None = 0,
        AllowCreateComponent = 1,
        All = AllowCreateComponent
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public interface IPropertyCollector
    {
        void AddFromName(string name);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }

        public Color color { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public readonly TrackBindingFlags flags;

        public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags = TrackBindingFlags.All)
        {
            this.type = type;
            this.flags = flags;
        }
    }

    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public Object asset { get; set; }
        public string displayName { get; set; }
        public TrackAsset parentTrack { get; internal set; }
    }

    public abstract class Marker : ScriptableObject
    {
        public double time { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public bool muted { get; set; }
        public override double duration => clips.Count == 0 ? 0d : clips.Max(clip => clip.end);

        public IEnumerable<TimelineClip> GetClips()
        {
            return clips;
        }

        /// <summary>
        /// A new clip here has start and duration 0 until they are set, so the track's duration
        /// stays 0; Timeline gives it its asset's length or a default length.
        /// </summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            T asset = ScriptableObject.CreateInstance<T>();
            TimelineClip clip = new TimelineClip { asset = asset, displayName = typeof(T).Name, parentTrack = this };
            clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
        }

        /// <summary>
        /// Neither a track nor a timeline builds any playable here; both return Playable.Null,
        /// where Timeline builds the mixer and clip playables.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public override double duration => tracks.Count == 0 ? 0d : tracks.Max(track => track.duration);

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            return tracks;
        }

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = name;
            tracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }
    }
}
