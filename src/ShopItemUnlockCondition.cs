/*
 * Immutable unlock world and unlocked flag for a shop item; UnlockClearWorld is the world before
 * it, so 3 gives 2.
 */
namespace Gardador.SBW
{
    public readonly struct ShopItemUnlockCondition
    {
        public int UnlockWorld { get; }
        public int UnlockClearWorld => UnlockWorld - 1;
        public bool IsUnlocked { get; }

        public ShopItemUnlockCondition(int unlockWorld, bool isUnlocked)
        {
            this.UnlockWorld = unlockWorld;
            this.IsUnlocked = isUnlocked;
        }
    }
}
