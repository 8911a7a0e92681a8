/*
 * Keeps a UI element at the canvas position of one stored world point, recomputed on each
 * UpdatePosition call; the canvas must be set before then.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class IngamePopUpTextMovementFixed : MonoBehaviour, IIngamePopUpTextMovement
    {
        [SerializeField] private RectTransform rectTransform;

        private Vector3 worldPosition;
        private Canvas canvas;

        public void Initialize(Canvas canvas)
        {
            this.canvas = canvas;
        }

        public void SetWorldPosition(Vector3 worldPosition)
        {
            this.worldPosition = worldPosition;
        }

        public void UpdatePosition()
        {
            rectTransform.localPosition = canvas.WorldToLocalPoint(worldPosition);
        }
    }
}
