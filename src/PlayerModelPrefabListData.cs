/*
 * Lists the Addressable player model references in a ScriptableObject asset behind the
 * IPlayerModelPrefabList interface. There is one default group and several costume groups. Every
 * group is an array of references except the last, which holds a single reference.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Player/ModelPrefabList")]
    public class PlayerModelPrefabListData : ScriptableObject, IPlayerModelPrefabList
    {
        /// <summary>
        /// The Header texts only label the fields in the Inspector. Each property returns the same
        /// array instance, so element changes made by a caller affect the asset itself.
        /// </summary>
        [SerializeField]
        [Header("デフォルト衣装モデル")]
        private AssetReferenceGameObject[] defaultModels;
        public AssetReferenceGameObject[] DefaultModels => defaultModels;

        [SerializeField]
        [Header("コスチューム衣装（忍者）モデル")]
        private AssetReferenceGameObject[] costumeNinjaModels;
        public AssetReferenceGameObject[] CostumeNinjaModels => costumeNinjaModels;

        [SerializeField]
        [Header("コスチューム衣装（フェアリー）モデル")]
        private AssetReferenceGameObject[] costumeFairyModels;
        public AssetReferenceGameObject[] CostumeFairyModels => costumeFairyModels;

        [SerializeField]
        [Header("コスチューム衣装（魔法使い）モデル")]
        private AssetReferenceGameObject[] costumeWizardModels;
        public AssetReferenceGameObject[] CostumeWizardModels => costumeWizardModels;

        [SerializeField]
        [Header("コスチューム衣装（王子）モデル")]
        private AssetReferenceGameObject[] costumePrinceModels;
        public AssetReferenceGameObject[] CostumePrinceModels => costumePrinceModels;

        [SerializeField]
        [Header("コスチューム衣装（くま）モデル")]
        private AssetReferenceGameObject[] costumeBearModels;
        public AssetReferenceGameObject[] CostumeBearModels => costumeBearModels;

        /// <summary>
        /// Unlike the other groups this is a single reference, so callers read it directly instead
        /// of indexing it.
        /// </summary>
        [SerializeField]
        [Header("コスチューム衣装（ウィンダ）モデル")]
        private AssetReferenceGameObject costumeWindaModel;
        public AssetReferenceGameObject CostumeWindaModel => costumeWindaModel;
    }
}
