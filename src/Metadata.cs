/*
 * Four serializable metadata types for localization entries, each holding one serialized value
 * behind a read-write property: a cut number, a sort number, a speaker string and a voice string.
 * The [Metadata] attribute marks them for the Localization package. A scenario cut's entries
 * expose Speaker and Voice, which ScenarioCutPlayer reads.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Metadata;
using UnityEngine.Localization.Settings;

namespace Gardador.SBW
{
    [System.Serializable]
    [Metadata]
    public class CutNumberMetadata : IMetadata
    {
        [SerializeField]
        private int cutNumber;

        public int CutNumber
        {
            get => this.cutNumber;
            set => this.cutNumber = value;
        }
    }
    
    [System.Serializable]
    [Metadata]
    public class SortNumberMetadata : IMetadata
    {
        [SerializeField]
        private int sortNumber;

        public int SortNumber
        {
            get => this.sortNumber;
            set => this.sortNumber = value;
        }
    }
    
    [System.Serializable]
    [Metadata]
    public class SpeakerMetadata : IMetadata
    {
        [SerializeField]
        private string speaker;

        public string Speaker
        {
            get => this.speaker;
            set => this.speaker = value;
        }
    }

    [System.Serializable]
    [Metadata]
    public class VoiceMetadata : IMetadata
    {
        [SerializeField]
        private string voice;

        public string Voice
        {
            get => this.voice;
            set => this.voice = value;
        }
    }
}
