/*
 * An asset holding the world records and answering per-world queries about them. The sprite
 * getters take the Addressables reference from the record at a list index and return the result of
 * AddressableAssetLoader.Load; the other getters return stored values. Most methods take a list
 * position, but FindIsDefaultUnlock and FindStageSelectMapKey search by the record's Id, so the
 * two kinds of argument are not interchangeable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "WorldMasterData", menuName = "Gardador/SBW/WorldMasterData")]
    public class WorldMasterData : ScriptableObject, IWorldMasterData
    {
        [SerializeField] private List<WorldData> worldDataList = new List<WorldData>();

        public IReadOnlyList<IWorldData> WorldDataList => worldDataList;
        
        /// <summary>
        /// One loader per asset instance, shared by all four sprite getters.
        /// </summary>
        private readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();

        /// <summary>
        /// index is a list position, not an Id: with ids 10 and 20, index 1 reads the id-20 record,
        /// and an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public Sprite FindWorldMapButtonSprite(int index)
        {
            var reference = worldDataList[index].WorldMapButtonReferenceSprite;
            return assetLoader.Load<Sprite>(reference);
        }
        
        public Sprite FindWorldPreviewImageSprite(int index)
        {
            var reference = worldDataList[index].WorldPreviewImageSprite;
            return assetLoader.Load<Sprite>(reference);
        }
        
        public Sprite FindSymbolSprite(int index)
        {
            var reference = worldDataList[index].SymbolReferenceSprite;
            return assetLoader.Load<Sprite>(reference);
        }
        
        public Sprite FindCrestSprite(int index)
        {
            var reference = worldDataList[index].CrestReferenceSprite;
            return assetLoader.Load<Sprite>(reference);
        }

        public string FindWorldNameSpriteKey(int index)
        {
            return worldDataList[index].WorldNameSpriteKey;
        }
        
        public string FindWorldNameViewHeaderKey(int index)
        {
            return worldDataList[index].WorldNameViewHeaderKey;
        }

        public bool FindIsDefaultUnlock(int id)
        {
            // Searches by Id; if no record matches, Find yields null and reading IsDefaultUnlock
            // throws NullReferenceException.
            return worldDataList.Find(x => x.Id == id).IsDefaultUnlock;
        }

        public string FindStageSelectMapKey(int id)
        {
            return worldDataList.Find(x => x.Id == id).StageSelectMapKey;
        }

        public Color FindWorldNameViewColor(int index)
        {
            return worldDataList[index].WorldNameViewColor;
        }
        
        public AssetReferenceGameObject FindEffectPrefabReference(int index)
        {
            return worldDataList[index].EffectPrefabReference;
        }
    }
}
