// Stand-in for Unity's renderers, materials, textures, meshes and sprites: they hold what is set on them and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11,
        DefaultHDR = 9
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly List<string> propertyNames = new List<string>();

        // Ids are handed out in first-use order and stay fixed for the process.
        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out int id))
                {
                    propertyNames.Add(name);
                    id = propertyNames.Count;
                    propertyIds.Add(name, id);
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (propertyIds)
            {
                return id >= 1 && id <= propertyNames.Count ? propertyNames[id - 1] : "#" + id;
            }
        }

        public static Shader Find(string name)
        {
            // Always logs a warning and returns null, unlike Unity, which returns the named shader
            // when it exists.
            Debug.LogWarning($"Shader.Find: no shader named {name} exists here.");
            return null;
        }
    }

}

namespace UnityEngine.StandIn
{
    // Shader property values by id, shared by MaterialPropertyBlock and Material (a stand-in-only base class).
    public abstract class ShaderPropertySet
    {
        internal ShaderPropertySet()
        {
        }

        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal T Read<T>(int id, T fallback) => values.TryGetValue(id, out object value) && value is T typed ? typed : fallback;

        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => values[nameID] = value;
        public Color GetColor(string name) => Read(Shader.PropertyToID(name), default(Color));
        public Color GetColor(int nameID) => Read(nameID, default(Color));
        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => values[nameID] = value;
        public float GetFloat(string name) => Read(Shader.PropertyToID(name), 0f);
        public float GetFloat(int nameID) => Read(nameID, 0f);
        public void SetInt(string name, int value) => values[Shader.PropertyToID(name)] = (float)value;
        public void SetInt(int nameID, int value) => values[nameID] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
        public Vector4 GetVector(string name) => Read(Shader.PropertyToID(name), default(Vector4));
        public Vector4 GetVector(int nameID) => Read(nameID, default(Vector4));
        public void SetMatrix(string name, Matrix4x4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int nameID, Matrix4x4 value) => values[nameID] = value;
        public Matrix4x4 GetMatrix(string name) => Read(Shader.PropertyToID(name), default(Matrix4x4));
        public Matrix4x4 GetMatrix(int nameID) => Read(nameID, default(Matrix4x4));
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int nameID, Texture value) => values[nameID] = value;
        public Texture GetTexture(string name) => Read<Texture>(Shader.PropertyToID(name), null);
        public Texture GetTexture(int nameID) => Read<Texture>(nameID, null);
        /// <summary>
        /// This is true only after a value has been set here. For a Material, Unity instead answers
        /// whether the shader declares the property, so a shader property that was never set reads
        /// false here.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => values.ContainsKey(nameID);
    }

}

namespace UnityEngine
{
    public class MaterialPropertyBlock : ShaderPropertySet
    {
        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values.Clear();
            foreach (KeyValuePair<int, object> pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }
    }

    public class Material : Object
    {
        private readonly PropertyStore store = new PropertyStore();
        private readonly HashSet<string> keywords = new HashSet<string>();

        private sealed class PropertyStore : ShaderPropertySet
        {
        }

        /// <summary>
        /// The material starts with no property values, so its getters give zero defaults (color
        /// gives a clear black), whereas in Unity a new material takes its shader's default values.
        /// </summary>
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public string[] shaderKeywords
        {
            get => new List<string>(keywords).ToArray();
            set
            {
                keywords.Clear();
                keywords.UnionWith(value ?? Array.Empty<string>());
            }
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetColor(string name, Color value) => store.SetColor(name, value);
        public void SetColor(int nameID, Color value) => store.SetColor(nameID, value);
        public Color GetColor(string name) => store.GetColor(name);
        public Color GetColor(int nameID) => store.GetColor(nameID);
        public void SetFloat(string name, float value) => store.SetFloat(name, value);
        public void SetFloat(int nameID, float value) => store.SetFloat(nameID, value);
        public float GetFloat(string name) => store.GetFloat(name);
        public float GetFloat(int nameID) => store.GetFloat(nameID);
        public void SetInt(string name, int value) => store.SetInt(name, value);
        public void SetInt(int nameID, int value) => store.SetInt(nameID, value);
        public int GetInt(string name) => store.GetInt(name);
        public int GetInt(int nameID) => store.GetInt(nameID);
        public void SetVector(string name, Vector4 value) => store.SetVector(name, value);
        public void SetVector(int nameID, Vector4 value) => store.SetVector(nameID, value);
        public Vector4 GetVector(string name) => store.GetVector(name);
        public Vector4 GetVector(int nameID) => store.GetVector(nameID);
        public void SetMatrix(string name, Matrix4x4 value) => store.SetMatrix(name, value);
        public void SetMatrix(int nameID, Matrix4x4 value) => store.SetMatrix(nameID, value);
        public void SetTexture(string name, Texture value) => store.SetTexture(name, value);
        public void SetTexture(int nameID, Texture value) => store.SetTexture(nameID, value);
        public Texture GetTexture(string name) => store.GetTexture(name);
        public Texture GetTexture(int nameID) => store.GetTexture(nameID);
        public bool HasProperty(string name) => store.HasProperty(name);
        public bool HasProperty(int nameID) => store.HasProperty(nameID);

        // Offset and scale of a texture are held as its "<name>_ST" vector (scale xy, offset zw), as shaders read them.
        private Vector4 ScaleOffset(int nameID) => store.Read(TilingId(nameID), new Vector4(1f, 1f, 0f, 0f));
        private static int TilingId(int nameID) => Shader.PropertyToID(Shader.NameOf(nameID) + "_ST");
        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int nameID, Vector2 value)
        {
            Vector4 current = ScaleOffset(nameID);
            store.values[TilingId(nameID)] = new Vector4(current.x, current.y, value.x, value.y);
        }

        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(int nameID)
        {
            Vector4 current = ScaleOffset(nameID);
            return new Vector2(current.z, current.w);
        }

        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);
        public void SetTextureScale(int nameID, Vector2 value)
        {
            Vector4 current = ScaleOffset(nameID);
            store.values[TilingId(nameID)] = new Vector4(value.x, value.y, current.z, current.w);
        }

        public Vector2 GetTextureScale(string name) => GetTextureScale(Shader.PropertyToID(name));
        public Vector2 GetTextureScale(int nameID)
        {
            Vector4 current = ScaleOffset(nameID);
            return new Vector2(current.x, current.y);
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material material)
        {
            foreach (KeyValuePair<int, object> pair in material.store.values)
            {
                store.values[pair.Key] = pair.Value;
            }
            keywords.Clear();
            keywords.UnionWith(material.keywords);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
            format = textureFormat;
        }

        public TextureFormat format { get; } = TextureFormat.RGBA32;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
            this.readWrite = readWrite;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public RenderTextureReadWrite readWrite { get; }
        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }
        private bool created;

        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release() => created = false;
        public bool IsCreated() => created;
        public void DiscardContents()
        {
        }

        /// <summary>
        /// Always builds a new texture, while Unity reuses released temporary textures from a pool.
        /// ReleaseTemporary here only marks the texture as not created.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) =>
            new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, (Vector3)(rect.size / pixelsPerUnit) + new Vector3(0f, 0f, 0.2f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite sprite = Create(texture, rect, pivot, pixelsPerUnit);
            sprite.border = border;
            return sprite;
        }
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// The arrays are stored and handed back as the same references, while Unity's mesh getters
        /// return copies, so editing a returned array here changes the mesh. Bounds change only
        /// through RecalculateBounds or their setter, not when triangles are assigned as in Unity.
        /// </summary>
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Color[] colors { get; set; } = Array.Empty<Color>();
        public int[] triangles { get; set; } = Array.Empty<int>();
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = Array.Empty<Vector3>();
            normals = Array.Empty<Vector3>();
            uv = Array.Empty<Vector2>();
            colors = Array.Empty<Color>();
            triangles = Array.Empty<int>();
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Bounds result = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 vertex in vertices)
            {
                result.Encapsulate(vertex);
            }
            bounds = result;
        }
    }

    public class Renderer : Component
    {
        private Material[] shared = Array.Empty<Material>();
        private bool instanced;
        private MaterialPropertyBlock propertyBlock;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here, since nothing is drawn; in Unity it is true while any camera renders
        /// the object.
        /// </summary>
        public bool isVisible => false;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool forceRenderingOff { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public uint renderingLayerMask { get; set; } = 1;
        /// <summary>
        /// A zero-size box at the transform's position, which no subclass here overrides, unlike
        /// Unity, where renderer bounds cover the drawn mesh, sprite or line.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set
            {
                shared = value != null ? (Material[])value.Clone() : Array.Empty<Material>();
                instanced = false;
            }
        }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                shared[0] = value;
                instanced = false;
            }
        }

        // Reading material(s) gives this renderer its own copies, as Unity does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int index = 0; index < shared.Length; index++)
                    {
                        if (shared[index] != null)
                        {
                            shared[index] = new Material(shared[index]) { name = shared[index].name + " (Instance)" };
                        }
                    }
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set => sharedMaterial = value;
        }

        public bool HasPropertyBlock() => propertyBlock != null && !propertyBlock.isEmpty;

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                propertyBlock = null;
                return;
            }
            propertyBlock ??= new MaterialPropertyBlock();
            propertyBlock.CopyFrom(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (propertyBlock != null)
            {
                dest.CopyFrom(propertyBlock);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = Array.Empty<Transform>();
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = Array.Empty<Vector3>();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, count);
            return count;
        }
    }
}
