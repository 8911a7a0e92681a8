/*
 * Looks up stage images by world and stage number. Each entry pairs a world and a stage with an
 * Addressable sprite. FindSprite takes the first entry matching both numbers and loads its sprite
 * through this asset's own AddressableAssetLoader.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージの画像のデータ
    /// </summary>
    [System.Serializable]
    public class StageImageData
    {
        [SerializeField] int world;
        public int World => world;
        [SerializeField] int stage;
        public int Stage => stage;
        [SerializeField] AssetReferenceSprite referenceSprite;
        public AssetReferenceSprite ReferenceSprite => referenceSprite;
    }
    
    /// <summary>
    /// 各ステージの移動先プレビューなどで使用されるステージ画像のマスター
    /// </summary>
    [CreateAssetMenu(fileName = "StageImageMasterData", menuName = "Gardador/SBW/StageImageMasterData")]
    public class StageImageMasterData : ScriptableObject, IStageImageMasterData
    {
        [SerializeField] 
        private List<StageImageData> stageImageDatas = new ();

        private readonly AddressableAssetLoader assetLoader = new ();
        
        public Sprite FindSprite(int world, int stage)
        {
            // Both numbers must match: a request for world 2, stage 3 skips entries for world 2,
            // stage 1 and for world 3, stage 3.
            StageImageData imageData
                = stageImageDatas.Find(x => x.World == world && x.Stage == stage);

            // A missing entry returns null without logging anything, so callers must handle a
            // missing image themselves.
            if (imageData == null)
            {
                return null;
            }

            return assetLoader.Load(imageData.ReferenceSprite);
        }
    }
}
