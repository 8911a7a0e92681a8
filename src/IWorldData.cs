/*
 * One world's data: its ID, addressable sprites for the map button, symbol and crest, name sprite
 * and header keys, world icon IDs to hide, a default unlock flag, the name view colour and an
 * effect prefab reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IWorldData
    {
        int Id { get; }
        AssetReferenceSprite WorldMapButtonReferenceSprite { get; }
        AssetReferenceSprite SymbolReferenceSprite { get; }
        AssetReferenceSprite CrestReferenceSprite { get; }
        string WorldNameSpriteKey { get; }
        string WorldNameViewHeaderKey { get; }
        IReadOnlyList<int> HideWorldIconIDList {  get; }
        bool IsDefaultUnlock { get; }
        Color WorldNameViewColor { get; }
        AssetReferenceGameObject EffectPrefabReference { get; }
    }

}
