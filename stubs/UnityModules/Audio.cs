// Stand-in for Unity's AudioMixer and AudioMixerGroup: a mixer holds the parameter values set on it; no sound is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        // False for a parameter that was never set (a blank mixer exposes none).
        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return System.Array.Empty<AudioMixerGroup>();
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
