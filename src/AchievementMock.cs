/*
 * Keeps unlock state in memory in a 32-slot flag array indexed by the achievement ID's integer
 * value. Start, Update and the activity methods do nothing, and initialization is always reported
 * as done.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class AchievementMock : AchievementActual
    {
        protected bool[] unlocks = new bool[32];

        public bool IsInitialized()
        {
            return true;
        }

        public void Unlock(AchievementID achievement, int gamePlayerId)
        {
            unlocks[(int)achievement] = true;
        }

        public void Unlock(AchievementID achievement)
        {
            Unlock(achievement, 0);
        }

        public void Clear(AchievementID achievement)
        {
            unlocks[(int)achievement] = false;
        }

        public void Start()
        {
        }

        public void Update()
        {
        }

        public bool IsUnlocked(AchievementID achievement)
        {
            // An ID with an integer value of 32 or more reports not unlocked instead of indexing
            // past the array.
            if (unlocks.Length <= (int)achievement)
            {
                return false;
            }
            return unlocks[(int)achievement];
        }

        public void ResetActivities(int gamePlayerID)
        {

        }

        public void RefreshActivities(int gamePlayerID, ActivityID startActivityID, ActivityID endActivityID, bool isTerminateAll)
        {

        }
    }
}
