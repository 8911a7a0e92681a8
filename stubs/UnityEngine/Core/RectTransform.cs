// Stand-in for Unity's RectTransform: holds its anchors, pivot, size and anchored position; no layout is computed.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get
            {
                // This is the local position's x and y here, where Unity measures it from the
                // anchors' reference point.
                return new Vector2(localPosition.x, localPosition.y);
            }
            set
            {
                localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentTransform is RectTransform parentRect)
                {
                    Vector2 parentSize = parentRect.rect.size;
                    size += Vector2.Scale(parentSize, anchorMax - anchorMin);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

    }
}
