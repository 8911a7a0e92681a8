/*
 * Maps unlock conditions to tutorial names. Lookups go by world and stage, item ID or item type,
 * each with a try pattern, and a default list of unlocked names is also given.
 */
namespace Gardador.SBW
{
    public interface ITutorialConditionSettings
    {
        string[] DefaultUnlockTutorialNames { get; } 

        bool TryGetUnlockItemData(int world, int stage, out string[] tutorialNames);
        bool TryGetUnlockItemData(ItemID itemId, out string[] tutorialNames);
        bool TryGetUnlockItemData(ItemType itemType, out string[] tutorialName);
    }
}
