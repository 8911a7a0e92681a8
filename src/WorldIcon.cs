/*
 * Serialized data for one icon on the world map: an id, a point to look at and a 2D offset, plus a
 * switch that shows or hides the whole object.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public class WorldIcon : MonoBehaviour, IWorldIcon
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private Transform lookAtPoint;
        [SerializeField]
        private Vector2 offset;

        public int Id => id;
        public Transform LookAtPoint => lookAtPoint;
        public Vector2 Offset => offset;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
