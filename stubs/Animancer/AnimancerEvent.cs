// Stand-in for Animancer's events: callbacks at normalized times, found by name, fired as a state's time passes them; OnEnd when the state reaches its end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Animancer
{
    public struct AnimancerEvent
    {
        public float normalizedTime;
        public Action callback;

        public AnimancerEvent(float normalizedTime, Action callback)
        {
            this.normalizedTime = normalizedTime;
            this.callback = callback;
        }

        public sealed class Sequence
        {
            private readonly List<AnimancerEvent> events = new List<AnimancerEvent>();
            private readonly List<string> names = new List<string>();

            public Action OnEnd;

            public int Count => events.Count;

            public int Add(float normalizedTime, Action callback)
            {
                events.Add(new AnimancerEvent(normalizedTime, callback));
                names.Add(null);
                return events.Count - 1;
            }

            public void SetName(int index, string name) => names[index] = name;

            public void AddCallback(string name, Action callback)
            {
                int index = IndexOf(name);
                if (index >= 0)
                {
                    AnimancerEvent animancerEvent = events[index];
                    animancerEvent.callback += callback;
                    events[index] = animancerEvent;
                }
            }

            public void SetCallback(string name, Action callback)
            {
                int index = IndexOf(name);
                if (index >= 0)
                {
                    events[index] = new AnimancerEvent(events[index].normalizedTime, callback);
                }
            }

            public void RemoveCallback(string name, Action callback)
            {
                int index = IndexOf(name);
                if (index >= 0)
                {
                    AnimancerEvent animancerEvent = events[index];
                    animancerEvent.callback -= callback;
                    events[index] = animancerEvent;
                }
            }

            internal void Invoke(float from, float to)
            {
                for (int index = 0; index < events.Count; index++)
                {
                    float time = events[index].normalizedTime;
                    if (from < to ? from < time && time <= to : to <= time && time < from)
                    {
                        events[index].callback?.Invoke();
                    }
                }
            }

            private int IndexOf(string name)
            {
                int index = names.IndexOf(name);
                if (index < 0)
                {
                    Debug.LogWarning("AnimancerEvent.Sequence: no event named '" + name + "'");
                }
                return index;
            }
        }
    }
}
