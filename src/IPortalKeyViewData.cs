/*
 * A key icon sprite paired with a field item ID.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPortalKeyViewData
    {
        Sprite KeyIconSprite { get; }

        ItemID FieldItemID { get; }
    }
}
