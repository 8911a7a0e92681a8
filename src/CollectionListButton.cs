/*
 * Exposes its serialized UIButton through ICollectionListButton so list code can reach the button
 * and its transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class CollectionListButton : MonoBehaviour, ICollectionListButton
    {
        public enum CoverType
        {
            None,
            Purchasable,
            WorldLock,
            BoxGoldLock,
        }

        [SerializeField] private UIButton button;
        public IUIButtonSetter Button => button;
    }
}
