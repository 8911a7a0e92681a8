using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤー生成に必要なデータを持つ
    /// </summary>
    public interface IPlayerModelPrefabList
    {
        /// <summary>デフォルト体型</summary>
        AssetReferenceGameObject[] DefaultModels { get; }
        
        /// <summary>ニンジャ</summary>
        AssetReferenceGameObject[] CostumeNinjaModels { get; }
        
        /// <summary>妖精</summary>
        AssetReferenceGameObject[] CostumeFairyModels { get; }
        
        /// <summary>魔法使い</summary>
        AssetReferenceGameObject[] CostumeWizardModels { get; }
        
        /// <summary>王子</summary>
        AssetReferenceGameObject[] CostumePrinceModels { get; }
        
        /// <summary>クマ</summary>
        AssetReferenceGameObject[] CostumeBearModels { get; }
        
        /// <summary>ウィンダ</summary>
        AssetReferenceGameObject CostumeWindaModel { get; }
    }
}
