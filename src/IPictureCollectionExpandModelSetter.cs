/*
 * Adds the single setter that supplies the sprite to enlarge.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPictureCollectionExpandModelSetter : IPictureCollectionExpandModel
    {
        void SetSpriteExpandImage(Sprite sprite);
    }
}
