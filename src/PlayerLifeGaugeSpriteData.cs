/*
 * Picks the life gauge sprite that matches a player's maximum life. Each entry pairs a life value
 * with an Addressable sprite. GetLifeGaugeSprite takes the first entry with an equal value and
 * loads its sprite through this asset's loader. It logs an error and returns null when there is no
 * entry or no reference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "PlayerLifeGaugeSpriteData", menuName = "Gardador/SBW/PlayerLifeGaugeSpriteData")]
    public class PlayerLifeGaugeSpriteData : ScriptableObject, IPlayerLifeGaugeSpriteData
    {
        [System.Serializable]
        private class SpriteData
        {
            [SerializeField] int lifeValue;
            [SerializeField] AssetReferenceSprite referenceSprite;

            public int LifeValue => lifeValue;
            public AssetReferenceSprite ReferenceSprite => referenceSprite;
        }

        [SerializeField] List<SpriteData> spriteDataList;
        private readonly AddressableAssetLoader assetLoader = new();

        public Sprite GetLifeGaugeSprite(int maxLifeValue)
        {
            // Only exact matches count: with entries for 3 and 5, a max life of 4 finds nothing
            // and takes the error path below.
            SpriteData spriteData = spriteDataList.FirstOrDefault(x => x.LifeValue == maxLifeValue);

            if (spriteData == null || spriteData.ReferenceSprite == null)
            {
                Debug.LogError($"ライフ {maxLifeValue} のゲージのスプライトデータがみつかりませんでした");
                return null;
            }

            return assetLoader.Load(spriteData.ReferenceSprite);
        }
    }
}
