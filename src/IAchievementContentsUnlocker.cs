/*
 * Unlocks achievements tied to game events: a stage cleared by world and stage number, an item
 * got, an ability equipped, completed secret missions, combo and snowball wrap counts, and
 * UnlockHiddenTomAchievements.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IAchievementContentsUnlocker
    {
        void UnlockStageSuccessAchievements(int world, int stage);

        void UnlockGetItemAchievements(ItemID itemID);

        void UnlockEquipAbilityAchievements();

        void UnlockSecretMissionAchievements(IEnumerable<string> completedSecretMissions);

        void UnlockComboAchievements(int comboCount);

        void UnlockSnowballWrapAchievement(int wrapCount);

        void UnlockHiddenTomAchievements();
    }
}
