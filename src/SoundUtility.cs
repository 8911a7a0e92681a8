/*
 * Converts between linear volume and decibels, clamped to 0 to 1 and -80 to 0 dB.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Gardador.SBW
{
    public static class SoundUtility
    {
        public static float VolumeToDecibel(float volume)
        {
            // Example: 0.5 gives 20 × log10(0.5) ≈ -6.02 dB. 0 gives negative infinity, which is
            // clamped to -80.
            return Mathf.Clamp(20f * Mathf.Log10(Mathf.Clamp(volume, 0f, 1f)), -80f, 0f);
        }

        public static float DecibelToVolume(float decibel)
        {
            // -80 dB maps back to 0.0001, not 0; 0 dB maps to 1.
            return Mathf.Clamp(Mathf.Pow(10f, Mathf.Clamp(decibel, -80f, 0f) / 20f), 0f, 1f);
        }
    }
}
