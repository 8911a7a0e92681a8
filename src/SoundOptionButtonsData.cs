/*
 * Asset that looks up per-type sound option settings. Label, default and max come from the first
 * entry in soundOptionButtonDataList whose type matches, found via List.Find, while the mixer
 * volume parameter name comes from a fixed switch instead. ShowSoundOptionButtonTypeList is a
 * separate authored list of types to show.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(
        fileName = "SoundOptionButtonsData",
        menuName = "Gardador/SBW/SoundOptionButtonsData")]
    public class SoundOptionButtonsData : ScriptableObject, ISoundOptionButtonsData
    {
        [SerializeField]
        private List<SoundOptionButtonData> soundOptionButtonDataList = new List<SoundOptionButtonData>();

        [SerializeField]
        private List<SoundOptionButtonType> showSoundOptionButtonTypeList = new List<SoundOptionButtonType>();
        /// <summary>
        /// Kept apart from the data list, so a type can have data without being listed for display.
        /// </summary>
        public IReadOnlyList<SoundOptionButtonType> ShowSoundOptionButtonTypeList => showSoundOptionButtonTypeList;

        public string FindLabelTextEntryName(SoundOptionButtonType type)
        {
            // Each queried type needs an entry: Find returns null when none matches, and reading
            // the property then throws NullReferenceException.
            return soundOptionButtonDataList.Find(x => x.SoundOptionButtonType == type).LabelTextEntryName;
        }

        public string FindVolumeParameterName(SoundOptionButtonType type)
        {
            string parameterName;
            switch (type)
            {
                case SoundOptionButtonType.BGM:
                    parameterName = AudioMixerExtension.BGM_MasterVolume;
                    break;
                case SoundOptionButtonType.SE:
                    parameterName = AudioMixerExtension.SE_MasterVolume;
                    break;
                case SoundOptionButtonType.Voice:
                    parameterName = AudioMixerExtension.Voice_MasterVolume;
                    break;
                default:
                    // Only BGM, SE and Voice map to a parameter name; any other type throws here.
                    throw new System.NotImplementedException();
            }
            return parameterName;
        }

        public int FindDefaultValue(SoundOptionButtonType type)
        {
            return soundOptionButtonDataList.Find(x => x.SoundOptionButtonType == type).DefaultValue;
        }

        public int FindMaxValue(SoundOptionButtonType type)
        {
            return soundOptionButtonDataList.Find(x => x.SoundOptionButtonType == type).MaxValue;
        }
    }
}
