using System;

namespace Gardador.SBW
{
    public interface IAchievementService
    {
        void Initialize();

        void OnInitialized(Action action);

        void Unlock(AchievementID achievement, int gamePlayerID = -1);

        bool IsUnlocked(AchievementID achievement);

        // A new game or a loaded file replaces every activity, so the callers there leave it true.
        void RefreshActivities(int gamePlayerID, ActivityID startActivityID, ActivityID endActivityID, bool isTerminateAll = true);
    }
}
