/*
 * Wraps Steamworks setup in static state. TryInitialize runs a launch check, starts the Steam API
 * and records whether the game runs on a Steam Deck. Tick pumps Steam callbacks, and TryShutdown
 * closes the API. Initialized guards both ends, so a repeated initialize or shutdown returns false
 * without touching Steam.
 */
using Steamworks;
using UnityEngine;

namespace Gardador
{
    public class SteamManager
    {
        const uint appId = 0;

        public static bool Initialized { get; private set; }

        public static bool IsRunningOnSteamDeck { get; private set; }

        public static bool TryInitialize()
        {
            if (Initialized)
            {
                return false;
            }

            // Quits with exit code 1 when Steam asks to relaunch through its client or the native
            // library can't be loaded.
            if (!DrmCheck())
            {
                Application.Quit(1);
            }

            if (!SteamAPI.Init())
            {
                return false;
            }

            Initialized = true;
            IsRunningOnSteamDeck = Steamworks.SteamUtils.IsSteamRunningOnSteamDeck();

            return true;
        }

        static bool DrmCheck()
        {
            try
            {
                // True means Steam will start the game again itself, so this process shouldn't
                // carry on.
                if (SteamAPI.RestartAppIfNecessary((AppId_t)appId))
                {
                    return false;
                }
            }
            catch (System.DllNotFoundException)
            {
                return false;
            }
            return true;
        }

        public static bool TryShutdown()
        {
            if (!Initialized)
            {
                return false;
            }

            Initialized = false;
            SteamAPI.Shutdown();

            return true;
        }

        public static void Tick()
        {
            // Steam delivers callbacks only when this is called, so it needs calling regularly,
            // for example once per frame.
            SteamAPI.RunCallbacks();
        }
    }
}
