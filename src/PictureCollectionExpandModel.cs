/*
 * Stores the sprite for the expand modal, which stays null until SetSpriteExpandImage is called.
 * It also exposes the container key from the picture collection master data.
 */
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    public class PictureCollectionExpandModel : IPictureCollectionExpandModelSetter, IPictureCollectionExpandModel
    {
        [Inject] private IPictureCollectionMasterData PictureCollectionMasterData;

        public string PictureCollectionContainerKey => PictureCollectionMasterData.PictureCollectionContainerKey;
        public Sprite ExpandImageSprite { get; private set; }

        public void SetSpriteExpandImage(Sprite sprite)
        {
            this.ExpandImageSprite = sprite;
        }
    }
}
