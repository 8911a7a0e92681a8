/*
 * Declares a difficulty menu item exposing its button, a data source of
 * DifficultyMenuItemData.Data entries, and a setter view that toggles the selected state and sets
 * type and description text keys and the coin icon.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IDifficultyMenuItem
    {
        public IUIButtonSetter Button { get; }
    }

    public interface IDifficultyMenuItemData
    {
        public DifficultyMenuItemData.Data[] ItemData { get; }
    }

    public interface IDifficultyMenuItemSetter : IDifficultyMenuItem
    {
        void SetActiveSelectedMenuItem(bool isSelected);

        void SetTypeTextEntryKey(string key);
        void SetDescriptionTextEntryKey(string key);
        void SetCoinIconSprite(Sprite sprite);
    }
}
