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

        public virtual Material defaultMaterial => null;

        public virtual Material material
        {
            get
            {
                return m_Material != null ? m_Material : defaultMaterial;
            }
            set
            {
                m_Material = value;
                SetMaterialDirty();
            }
        }

        // The material after the IMaterialModifier components of this object, as uGUI passes it on for rendering.
        public virtual Material materialForRendering
        {
            get
            {
                Material current = material;
                foreach (IMaterialModifier modifier in GetComponents<IMaterialModifier>().Where(modifier => !(modifier is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    current = modifier.GetModifiedMaterial(current);
                }
                return current;
            }
        }

        public virtual Texture mainTexture => null;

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

        public Canvas canvas => GetComponentInParent<Canvas>();

        public int depth => -1;

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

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

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic, IMaterialModifier
    {
        [SerializeField] bool m_Maskable = true;

        public bool maskable
        {
            get
            {
                return m_Maskable;
            }
            set
            {
                m_Maskable = value;
            }
        }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            return baseMaterial;
        }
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
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_PreserveAspect;
        Sprite m_OverrideSprite;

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

        public Sprite overrideSprite
        {
            get
            {
                return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            }
            set
            {
                m_OverrideSprite = value;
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

        public bool fillClockwise
        {
            get
            {
                return m_FillClockwise;
            }
            set
            {
                m_FillClockwise = value;
            }
        }

        public int fillOrigin
        {
            get
            {
                return m_FillOrigin;
            }
            set
            {
                m_FillOrigin = value;
            }
        }

        public bool preserveAspect
        {
            get
            {
                return m_PreserveAspect;
            }
            set
            {
                m_PreserveAspect = value;
            }
        }

        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;

        public override void SetNativeSize()
        {
            Sprite active = overrideSprite;
            if (active != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = active.rect.size;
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

        public override Texture mainTexture => m_Texture;

        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            }
        }
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex vertex)
        {
            vertices.Add(vertex);
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            UIVertex vertex = UIVertex.simpleVert;
            vertex.position = position;
            vertex.color = color;
            vertex.uv0 = uv0;
            vertices.Add(vertex);
        }

        public void AddTriangle(int index0, int index1, int index2)
        {
            indices.Add(index0);
            indices.Add(index1);
            indices.Add(index2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = vertices.Count;
            vertices.AddRange(verts.Take(4));
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> streamIndices)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            indices.AddRange(streamIndices.Select(index => index + start));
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

        public void PopulateUIVertex(ref UIVertex vertex, int index)
        {
            vertex = vertices[index];
        }

        public void SetUIVertex(UIVertex vertex, int index)
        {
            vertices[index] = vertex;
        }

        public void FillMesh(Mesh mesh)
        {
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
