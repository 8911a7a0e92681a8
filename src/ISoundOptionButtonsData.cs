/*
 * Lists the sound option button types to show and, for each type, looks up the label entry name,
 * the volume parameter name, and the default and maximum values.
 */
using System.Collections.Generic;
using UnityEngine.Rendering.Universal;
using static UnityEngine.Rendering.RTHandles;

namespace Gardador.SBW
{

    public interface ISoundOptionButtonsData
    {
        IReadOnlyList<SoundOptionButtonType> ShowSoundOptionButtonTypeList { get; }

        string FindLabelTextEntryName(SoundOptionButtonType type);

        string FindVolumeParameterName(SoundOptionButtonType type);

        int FindDefaultValue(SoundOptionButtonType type);

        int FindMaxValue(SoundOptionButtonType type);
    }

}
