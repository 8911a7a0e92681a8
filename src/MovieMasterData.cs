/*
 * Lists movie entries, each tying an ItemID to an Addressable thumbnail sprite, an Addressable
 * scene reference and a scene name. FindThumbnailImageSprite takes a position in that same list,
 * so an index read from MovieDataList selects the matching entry's thumbnail. The sprite is loaded
 * through this asset's own AddressableAssetLoader.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public class MovieData
    {
        [SerializeField, Kogane.SearchableEnum] ItemID itemId;
        [SerializeField] AssetReferenceSprite thumbnailImageReferenceSprite;
        [SerializeField] AssetReferenceScene loadSceneReference;
        [SerializeField] string sceneName;

        public ItemID ItemId => itemId;
        public AssetReferenceSprite ThumbnailImageReferenceSprite => thumbnailImageReferenceSprite;
        public AssetReferenceScene LoadSceneReference => loadSceneReference;
        public string SceneName => sceneName;
    }
    
    [CreateAssetMenu(fileName = "MovieMasterData", menuName = "Gardador/SBW/MovieMasterData")]
    public class MovieMasterData : ScriptableObject, IMovieMasterData
    {
        [SerializeField] 
        private List<MovieData> movieDataList = new();
        private readonly AddressableAssetLoader assetLoader = new ();
        
        public IReadOnlyList<MovieData> MovieDataList => movieDataList;

        public Sprite FindThumbnailImageSprite(int index)
        {
            // index must lie between 0 and MovieDataList.Count - 1, otherwise List indexing throws
            // ArgumentOutOfRangeException.
            AssetReferenceSprite assetReferenceSprite = movieDataList[index].ThumbnailImageReferenceSprite;
            return assetLoader.Load(assetReferenceSprite);
        }
    }
}
