using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Map icon for one world; LookAtPoint and Offset are read when the map is centred on it.
    /// </summary>
    public interface IWorldIcon
    {
        /// <summary>
        /// Serialized per icon, so it is independent of the icon's list position.
        /// </summary>
        int Id { get; }
        Transform LookAtPoint { get; }
        Vector2 Offset { get; }
        void SetActive(bool isActive);
    }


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
