// Stand-in for uGUI's graphics: Graphic, Image, RawImage and the mesh helpers hold colours, sprites, textures and fill values; nothing is rebuilt or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);

        void ModifyMesh(VertexHelper verts);
    }

    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color
        {
            get
            {
                return m_Color;
            }
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// The getter returns m_Material even when it is null; uGUI's getter falls back to the
        /// default UI material when none is set.
        /// </summary>
        public virtual Material material
        {
            get
            {
                return m_Material;
            }
            set
            {
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get
            {
                return m_RaycastTarget;
            }
            set
            {
                m_RaycastTarget = value;
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// The three dirty calls are empty here, so changing a colour, sprite or material rebuilds
        /// nothing; uGUI registers the graphic for a layout, mesh or material rebuild.
        /// </summary>
        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// This only clears the helper; uGUI's base graphic fills it with one tinted quad covering
        /// the rect.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get
            {
                return m_Sprite;
            }
            set
            {
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public FillMethod fillMethod
        {
            get
            {
                return m_FillMethod;
            }
            set
            {
                m_FillMethod = value;
            }
        }

        public float fillAmount
        {
            get
            {
                return m_FillAmount;
            }
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
            }
        }

        public override void SetNativeSize()
        {
            // This uses the sprite's pixel size as it is; uGUI divides it by a pixels-per-unit
            // ratio taken from the sprite and the canvas.
            if (m_Sprite != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = m_Sprite.rect.size;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get
            {
                return m_Texture;
            }
            set
            {
                m_Texture = value;
                SetAllDirty();
            }
        }

        public Rect uvRect
        {
            get
            {
                return m_UVRect;
            }
            set
            {
                m_UVRect = value;
            }
        }

        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                // uGUI rounds each product to a whole number; here a 256-wide texture with a
                // uvRect width of 0.3 gives 76.8 rather than 77.
                rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            }
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex vertex)
        {
            vertices.Add(vertex);
        }

        public void AddTriangle(int index0, int index1, int index2)
        {
            indices.Add(index0);
            indices.Add(index1);
            indices.Add(index2);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            indices.AddRange(Enumerable.Range(start, verts.Count));
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(index => vertices[index]));
        }
    }
}
