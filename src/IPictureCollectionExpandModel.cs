/*
 * Holds the container key and the sprite shown enlarged on the expand page.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPictureCollectionExpandModel
    {
        string PictureCollectionContainerKey { get; }

        Sprite ExpandImageSprite { get; }
    }
}
