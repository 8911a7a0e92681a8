/*
 * Defines the model viewer master asset: a serialized list pairing ItemID values with Addressable
 * model prefab references, plus keys for the model viewer container, the model name list page and
 * the treasure collection expand page. Callers read the list only through a read-only view, so its
 * entries are edited in the inspector or the serialized asset rather than through this class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public class ModelViewerData
    {
        [SerializeField] private ItemID itemId;
        [SerializeField] private AssetReferenceGameObject modelReference;
        
        public ItemID ItemId => itemId;
        public AssetReferenceGameObject ModelReference => modelReference;
        
        // デフォルトコンストラクタだとエディタの都合で注入ができなかった
        public ModelViewerData(ItemID itemId, AssetReferenceGameObject modelReference)
        {
            // Sets both serialized fields, so an entry built in code carries its item and model
            // reference just as an inspector-made one does.
            this.itemId = itemId;
            this.modelReference = modelReference;
        }
    }
    
    [CreateAssetMenu(fileName = "ModelViewerMasterData", menuName = "Gardador/SBW/ModelViewerMasterData")]
    public class ModelViewerMasterData : ScriptableObject, IModelViewerMasterData
    {
        // [TR]ディレクトリのプレハブへのパス
        private static readonly string PrefabFolderPath = "Assets/Gardador-SBW/Models/Tr/Prefabs";

        [SerializeField] private ItemListData itemListData;
        [SerializeField] private string modelViewerContainerKey;
        [SerializeField] private string modelNameListPageKey;
        [SerializeField] private string treasureCollectionExpandPageKey;

        [SerializeField] 
        private List<ModelViewerData> modelViewerDataList = new();

        public string ModelViewerContainerKey => modelViewerContainerKey;
        public string ModelNameListPageKey => modelNameListPageKey;
        public string TreasureCollectionExpandPageKey => treasureCollectionExpandPageKey;
        /// <summary>
        /// Exposed as IReadOnlyList, so callers get the entries in inspector order but cannot add
        /// or remove them through this property.
        /// </summary>
        public IReadOnlyList<ModelViewerData> ModelViewerDataList => modelViewerDataList;
    }
}
