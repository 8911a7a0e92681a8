/*
 * Asset holding three string keys for the picture collection: its container, the list page and the
 * expand page. Each is entered in the inspector and read unchanged through
 * IPictureCollectionMasterData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "PictureCollectionMasterData", menuName = "Gardador/SBW/PictureCollectionMasterData")]
    public class PictureCollectionMasterData : ScriptableObject, IPictureCollectionMasterData
    {
       [SerializeField] private string pictureCollectionContainerKey;
        [SerializeField] private string pictureCollectionListPageKey;
        [SerializeField] private string pictureCollectionExpandPageKey;

        public string PictureCollectionContainerKey => pictureCollectionContainerKey;
        public string PictureCollectionListPageKey => pictureCollectionListPageKey;

        public string PictureCollectionExpandPageKey => pictureCollectionExpandPageKey;
    }
}
