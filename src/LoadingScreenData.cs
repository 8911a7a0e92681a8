/*
 * Chooses the loading screen icon for a world number from a serialized array of world-to-sprite
 * entries, then loads it through the asset's loader.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [Serializable]
    public class LoadingScreenSprites
    {
        [SerializeField] private int world;
        [SerializeField] private AssetReferenceSprite icon;
        public int World => world;
        public AssetReferenceSprite Icon => icon;
    }
    
    [CreateAssetMenu(fileName = "LoadingScreenData", menuName = "Gardador/SBW/LoadingScreenData")]
    public class LoadingScreenData : ScriptableObject, ILoadingScreenData
    {
        [SerializeField] private LoadingScreenSprites[] screenDatas;

        private readonly AddressableAssetLoader assetLoader = new();
        
        /// <summary>
        /// A world with no entry falls back to world 1. For example, asking for world 7 when only
        /// worlds 1 to 3 exist returns world 1's icon, so world 1 should always be configured.
        /// </summary>
        public Sprite GetIconSprite(int world)
        {
            if (!TryGetScreenData(world, out var data))
            {
                TryGetScreenData(1, out data);
            }
            
            return assetLoader.Load<Sprite>(data.Icon);
        }

        private bool TryGetScreenData(int world, out LoadingScreenSprites data)
        {
            // The first entry with a matching number wins; data is null when none matches, and the
            // bool result reports that.
            data = screenDatas.Where(x => x.World == world).FirstOrDefault();  
            return data != null;
        }
    }
}
