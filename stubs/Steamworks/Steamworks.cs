// Stand-in for Steamworks.NET that always refuses the licence check (RestartAppIfNecessary is true, Init is false) and answers failure to every call; nothing makes it pass.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t(value);
        }

        public static explicit operator uint(AppId_t that)
        {
            return that.m_AppId;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong value)
        {
            m_SteamID = value;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public static class SteamAPI
    {
        // The game's DRM check: true means "relaunch through Steam", which this stand-in always answers.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }

        public static bool Init()
        {
            return false;
        }

        public static bool IsSteamRunning()
        {
            return false;
        }

        public static void Shutdown()
        {
        }

        public static void RunCallbacks()
        {
        }
    }

    public static class SteamUser
    {
        // Steam is never initialised here, so there is no signed-in user: the nil id.
        public static CSteamID GetSteamID()
        {
            return new CSteamID(0);
        }
    }

    public static class SteamFriends
    {
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            return false;
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool ClearAchievement(string pchName)
        {
            return false;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }
    }
}
