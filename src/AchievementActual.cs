/*
 * A back end for achievements, implemented for Steam: start and per-frame update, unlock, check
 * and clear by id, and resetting or refreshing a player's activities.
 */
namespace Gardador.SBW
{
    public interface AchievementActual
    {
        bool IsInitialized();

        void Start();

        void Update();

        void Unlock(AchievementID achievement, int gamePlayerId);

        bool IsUnlocked(AchievementID achievement);

        void Clear(AchievementID achievement);

        void ResetActivities(int gamePlayerID);

        void RefreshActivities(int gamePlayerID, ActivityID startActivityID, ActivityID endActivityID, bool isTerminateAll);
    }
}
