using Steamworks;

namespace Gardador.SBW
{
    /// <summary>
    /// Achievements on Steam. Not initialized while Steam is not; the player ID is ignored, as
    /// unlocks are shared by all players.
    /// </summary>
    public class AchievementSteam : AchievementActual
    {
        private bool statsReceived;

        private bool storeRequired;

        public bool IsInitialized()
        {
            if (!SteamManager.Initialized)
            {
                return false;
            }
            // Steam may come up after Start, so the stats are requested until Steam hands them.
            if (!statsReceived)
            {
                statsReceived = SteamUserStats.RequestCurrentStats();
            }
            return statsReceived;
        }

        public void Start()
        {
            IsInitialized();
        }

        /// <summary>
        /// Changes are sent to Steam once a frame, and again until Steam takes them.
        /// </summary>
        public void Update()
        {
            if (storeRequired && IsInitialized())
            {
                storeRequired = !SteamUserStats.StoreStats();
            }
        }

        public void Unlock(AchievementID achievement, int gamePlayerId)
        {
            if (IsInitialized() && SteamUserStats.SetAchievement(achievement.ToString()))
            {
                storeRequired = true;
            }
        }

        public bool IsUnlocked(AchievementID achievement)
        {
            return IsInitialized()
                && SteamUserStats.GetAchievement(achievement.ToString(), out var achieved)
                && achieved;
        }

        public void Clear(AchievementID achievement)
        {
            if (IsInitialized() && SteamUserStats.ClearAchievement(achievement.ToString()))
            {
                storeRequired = true;
            }
        }

        // Steam has no activities.
        public void ResetActivities(int gamePlayerID)
        {
        }

        public void RefreshActivities(int gamePlayerID, ActivityID startActivityID, ActivityID endActivityID, bool isTerminateAll)
        {
        }
    }
}
