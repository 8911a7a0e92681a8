/*
 * Provides collection category button data: the category types, the button data, a key per
 * category, and selected and unselected icon sprites looked up by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface ICollectionCategoryButtonsData
    {
        IReadOnlyList<CollectionCategoryType> CollectionCategoryButtonTypeList { get; }
        
        string FindKey(CollectionCategoryType type);
        IReadOnlyList<CollectionCategoryButtonData> CollectionCategoryButtonDataList { get; }
        Sprite FindSelectedIconSprite(int index);
        Sprite FindUnselectedIconSprite(int index);
    }
}
