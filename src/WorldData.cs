/*
 * A serializable per-world record edited in the inspector. It holds an id, four Addressables
 * sprite references, name and map keys, an unlock flag, a list of world icon ids, a colour and an
 * effect prefab reference. It only stores and exposes these values. WorldMasterData reads most
 * fields by list index, but reads the unlock flag and the map key by Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [Serializable]
    public class WorldData : IWorldData
    {
        /// <summary>
        /// Matched by WorldMasterData.FindIsDefaultUnlock and FindStageSelectMapKey; nothing here
        /// keeps ids unique, and those lookups take the first match.
        /// </summary>
        [SerializeField] private int id;
        [SerializeField] private AssetReferenceSprite worldMapButtonReferenceSprite;
        [SerializeField] private AssetReferenceSprite worldPreviewImageSprite;
        [SerializeField] private AssetReferenceSprite symbolReferenceSprite;
        [SerializeField] private AssetReferenceSprite crestReferenceSprite;
        [SerializeField] private string worldNameSpriteKey;
        [SerializeField] private string worldNameViewHeaderKey;
        [SerializeField] private bool isDefaultUnlock;
        [SerializeField] private string stageSelectMapKey;
        [SerializeField] private List<int> hideWorldIconIDList;
        [SerializeField] private Color worldNameViewColor;
        [SerializeField] private AssetReferenceGameObject effectPrefabReference;

        public int Id => id;
        public AssetReferenceSprite WorldMapButtonReferenceSprite => worldMapButtonReferenceSprite;
        public AssetReferenceSprite WorldPreviewImageSprite => worldPreviewImageSprite;
        public AssetReferenceSprite SymbolReferenceSprite => symbolReferenceSprite;
        public AssetReferenceSprite CrestReferenceSprite => crestReferenceSprite;
        public string WorldNameSpriteKey => worldNameSpriteKey;
        public string WorldNameViewHeaderKey => worldNameViewHeaderKey;
        public IReadOnlyList<int> HideWorldIconIDList => hideWorldIconIDList;
        public bool IsDefaultUnlock => isDefaultUnlock;
        public string StageSelectMapKey => stageSelectMapKey;
        public Color WorldNameViewColor => worldNameViewColor;
        public AssetReferenceGameObject EffectPrefabReference => effectPrefabReference;
    }
}
