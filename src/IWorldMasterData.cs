/*
 * Master data across all worlds, with lookups for sprites, name keys, colour and effect reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IWorldMasterData
    {
        IReadOnlyList<IWorldData> WorldDataList { get; }
        Sprite FindWorldMapButtonSprite(int index);
        Sprite FindWorldPreviewImageSprite(int index);
        Sprite FindSymbolSprite(int index);
        Sprite FindCrestSprite(int index);
        string FindWorldNameSpriteKey(int index);
        string FindWorldNameViewHeaderKey(int index);
        /// <summary>
        /// Most lookups here take an index, but FindIsDefaultUnlock and FindStageSelectMapKey take
        /// an id; check how IDs and list positions relate before passing one for the other.
        /// </summary>
        bool FindIsDefaultUnlock(int id);
        string FindStageSelectMapKey(int id);
        Color FindWorldNameViewColor(int index);
        AssetReferenceGameObject FindEffectPrefabReference(int index);
    }
}
