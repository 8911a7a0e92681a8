// Stand-in for uGUI's layout components, CanvasScaler and ScrollRect: they hold their settings and scroll positions; no layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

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
