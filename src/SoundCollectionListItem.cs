/*
 * Collection list row that exposes a serialized transform marking where the selected icon appears.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SoundCollectionListItem : CollectionListItem
    {
        [SerializeField]
        Transform selectedIconShowPoint = default;

        public Transform SelectedIconShowPoint => selectedIconShowPoint;
    }
}
