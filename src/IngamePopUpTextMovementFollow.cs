/*
 * Keeps a UI element over a moving transform plus an offset. The position is recomputed from the
 * transform on each call, and both the canvas and the target must be set before UpdatePosition.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class IngamePopUpTextMovementFollow : MonoBehaviour, IIngamePopUpTextMovement
    {
        [SerializeField] private RectTransform rectTransform;

        private Transform follow;
        private Vector3 offset;
        private Canvas canvas;

        public void Initialize(Canvas canvas)
        {
            this.canvas = canvas;
        }

        public void SetFollowTransform(Transform follow, Vector3 offset)
        {
            this.follow = follow;
            this.offset = offset;
        }

        public void UpdatePosition()
        {
            rectTransform.localPosition = canvas.WorldToLocalPoint(follow.position + offset);
        }
    }
}
