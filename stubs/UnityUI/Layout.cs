// Stand-in for uGUI's layout components, CanvasScaler and ScrollRect: they hold their settings and scroll positions; vertical and horizontal groups place their children.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        // Each frame, places the active children one after another from the group's top (or left) edge: each child's size plus the spacing.
        protected virtual void LateUpdate()
        {
            // uGUI places children during layout rebuilds, with padding, alignment and child-size
            // control; here each child keeps its own size, only one axis is set, and it runs every
            // frame.
            bool vertical = this is VerticalLayoutGroup;
            Rect area = ((RectTransform)transform).rect;
            float offset = 0f;
            foreach (Transform child in transform)
            {
                if (child is RectTransform rect && child.gameObject.activeSelf)
                {
                    Vector2 size = rect.rect.size;
                    Vector2 position = rect.anchoredPosition;
                    if (vertical)
                    {
                        position.y = area.yMax - offset - size.y * (1f - rect.pivot.y);
                    }
                    else
                    {
                        position.x = area.xMin + offset + size.x * rect.pivot.x;
                    }
                    rect.anchoredPosition = position;
                    offset += (vertical ? size.y : size.x) + m_Spacing;
                }
            }
        }

        public float spacing
        {
            get
            {
                return m_Spacing;
            }
            set
            {
                m_Spacing = value;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>
    /// This arranges no children, unlike uGUI's grid.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get
            {
                return m_CellSize;
            }
            set
            {
                m_CellSize = value;
            }
        }

        public Vector2 spacing
        {
            get
            {
                return m_Spacing;
            }
            set
            {
                m_Spacing = value;
            }
        }
    }

    /// <summary>
    /// This never resizes its rect, unlike uGUI's fitter.
    /// </summary>
    public class AspectRatioFitter : UIBehaviour
    {
        [SerializeField] float m_AspectRatio = 1f;

        public float aspectRatio
        {
            get
            {
                return m_AspectRatio;
            }
            set
            {
                m_AspectRatio = value;
            }
        }
    }

    /// <summary>
    /// This only stores the weight; uGUI scales the canvas with it.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get
            {
                return m_MatchWidthOrHeight;
            }
            set
            {
                m_MatchWidthOrHeight = value;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 position = new Vector2(0f, 1f);

        public RectTransform content
        {
            get
            {
                return m_Content;
            }
            set
            {
                m_Content = value;
            }
        }

        public RectTransform viewport
        {
            get
            {
                return m_Viewport;
            }
            set
            {
                m_Viewport = value;
            }
        }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get
            {
                return m_OnValueChanged;
            }
            set
            {
                m_OnValueChanged = value;
            }
        }

        public Vector2 normalizedPosition
        {
            get
            {
                return position;
            }
            set
            {
                // The clamped value is stored here and onValueChanged is raised at once; uGUI
                // derives the position from the content and viewport bounds, moves the content,
                // and raises the event in LateUpdate.
                Vector2 clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (clamped == position)
                {
                    return;
                }
                position = clamped;
                m_OnValueChanged.Invoke(position);
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                return position.x;
            }
            set
            {
                normalizedPosition = new Vector2(value, position.y);
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                return position.y;
            }
            set
            {
                normalizedPosition = new Vector2(position.x, value);
            }
        }

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }
    }
}
