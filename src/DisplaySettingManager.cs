/*
 * Holds the display settings. Initialize builds a list of the screen's resolutions with duplicates
 * removed, loads saved settings from PlayerPrefs, applies them and records them as the committed
 * state. Callers then compare a pending state against that state, apply it and commit it.
 * Initialize must run first, because the list the index lookup reads is created there.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class DisplaySettingManager: IInitializable
    {
        private static class PrefKey
        {
            public const string ResolutionWidth = "Display_Setting_Resolution_X";
            public const string ResolutionHeight = "Display_Setting_Resolution_Y";
            public const string Fullscreen = "Display_Setting_Fullscreen";
            public const string Vsync = "Display_Setting_Vsync";
        }

        private List<Vector2Int> resolutions;
        public IReadOnlyList<Vector2Int> Resolutions => resolutions;
        public DisplaySettingState CommittedState { get; private set; }

        /// <summary>
        /// Searches the list in order for an exact width and height. It returns -1 when there is no
        /// match, for example a saved size that is absent from the display's list.
        /// </summary>
        public int GetResolutionIndex(Vector2Int resolution)
        {
            for (int i = 0; i < resolutions.Count; i++)
            {
                if (resolution == resolutions[i]) return i;
            }

            return -1;
        }

        public DisplaySettingState ReadSettingFromPref()
        {
            // Each missing key falls back to the live value, so on a first run the state matches
            // the current screen. Vsync is stored as an int, and any nonzero count reads as true.
            return new DisplaySettingState
            {
                resolution = new Vector2Int(
                    PlayerPrefs.GetInt(PrefKey.ResolutionWidth, Screen.width),
                    PlayerPrefs.GetInt(PrefKey.ResolutionHeight, Screen.height)),
                fullscreenMode = (FullScreenMode)PlayerPrefs.GetInt(PrefKey.Fullscreen, (int)Screen.fullScreenMode),
                vsync = PlayerPrefs.GetInt(PrefKey.Vsync, QualitySettings.vSyncCount) != 0
            };
        }

        public void CommitSettingToPref(DisplaySettingState state)
        {
            PlayerPrefs.SetInt(PrefKey.ResolutionWidth, state.resolution.x);
            PlayerPrefs.SetInt(PrefKey.ResolutionHeight, state.resolution.y);
            PlayerPrefs.SetInt(PrefKey.Fullscreen, (int)state.fullscreenMode);
            PlayerPrefs.SetInt(PrefKey.Vsync, state.vsync ? 1 : 0);

            // Committing moves the baseline, so afterwards IsDisplayResolutionDirty(state) returns
            // false.
            CommittedState = state;
        }

        /// <summary>
        /// Returns true if any of resolution, fullscreen mode or vsync differs from the last
        /// committed or loaded state.
        /// </summary>
        public bool IsDisplayResolutionDirty(DisplaySettingState state) => state != CommittedState;

        public void ApplySetting(DisplaySettingState state)
        {
            Screen.SetResolution(state.resolution.x, state.resolution.y, state.fullscreenMode);
            // True maps to a count of 1 and false to 0, so any other stored count is not kept once
            // it is applied.
            QualitySettings.vSyncCount = state.vsync ? 1 : 0;
        }

        public void Initialize()
        {
            CreateResolutionList();

            //読み込んだ内容をもとに解像度変更
            var state = ReadSettingFromPref();
            ApplySetting(state);
            // The values just read become the baseline without being written back to PlayerPrefs.
            CommittedState = state;
        }

        //デバイス、OSから取れる解像度を取得し、同じ解像度のものは廃棄してリストにする
        private void CreateResolutionList()
        {
            Resolution[] tempResolutions = Screen.resolutions;
            int resolutionsLength = tempResolutions.Length;
            resolutions = new List<Vector2Int>(resolutionsLength);

            var checkedResolutions = new HashSet<Vector2Int>(resolutionsLength);
            for (int index = 0; index < resolutionsLength; index++)
            {
                Resolution r = tempResolutions[index];
                var resolution = new Vector2Int(r.width, r.height);
                // HashSet.Add returns false for a repeat. A size listed at two refresh rates, for
                // example 1920x1080 at 60 and 144 Hz, is therefore kept once, in the place where
                // it first appears.
                if (checkedResolutions.Add(resolution))
                {
                    resolutions.Add(resolution);
                }
            }
        }
    }

    public struct DisplaySettingState
    {
        public Vector2Int resolution;
        public FullScreenMode fullscreenMode;
        public bool vsync;

        /// <summary>
        /// The non-short-circuit &amp; compares all three fields, and the result is the same as
        /// with &amp;&amp;.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(DisplaySettingState a, DisplaySettingState b) =>
            a.resolution == b.resolution
            & a.fullscreenMode == b.fullscreenMode
            & a.vsync == b.vsync;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(DisplaySettingState a, DisplaySettingState b) => !(a == b);
    }
}
