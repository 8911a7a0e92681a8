/*
 * View for a portal key counter: visibility, icon sprite and an integer count.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPortalKeyCountView
    {
        void SetActive(bool isActive);
        void SetSprite(Sprite sprite);
        void SetText(int value);
    }
}
