/*
 * Declares the difficulty menu model with its page container key, item data, and resets for the
 * title menu button list and cursor, plus a setter view that moves to a scene for the chosen
 * difficulty.
 */
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IDifficultyMenuModel
    {
        public string MainPageContainerKey { get; }
        public IDifficultyMenuItemData ItemData { get; }

        public void ResetTitleMenuButtonList();

        public void ResetTitleMenuCursor();
    }

    public interface IDifficultyMenuModelSetter : IDifficultyMenuModel
    {
        public void NextScene(DifficultyType type, AssetReferenceScene scene);
    }
}
