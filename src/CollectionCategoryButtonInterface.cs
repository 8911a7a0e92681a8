/*
 * Defines a read-only view of a collection category button, exposing its button and category type,
 * and a setter view that adds category, selection, label-key and icon sprite mutators.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ICollectionCategoryButton
    {
        IUIButtonSetter Button { get; }
        CollectionCategoryType CategoryType { get; }
    }

    public interface ICollectionCategoryButtonSetter : ICollectionCategoryButton
    {
        void SetCategoryType(CollectionCategoryType type);
        void OnSelect();
        void OnDeselect();
        void SetNameEntryKey(string key);
        void SetSpriteSelectedIcon(Sprite sprite);
        void SetSpriteUnselectedIcon(Sprite sprite);
    }
}
