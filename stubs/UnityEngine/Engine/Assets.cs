// Stand-in for Unity's asset loading (Resources, AssetBundle, TextAsset) and PropertyName: no asset files exist, so loads find nothing and say so in the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            content = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        public string text => System.Text.Encoding.UTF8.GetString(content);
        public byte[] bytes => (byte[])content.Clone();
        public long dataSize => content.Length;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest()
            : base(null)
        {
        }

        /// <summary>
        /// Always null in this stub, while Unity gives the loaded asset once the request completes.
        /// </summary>
        public Object asset => null;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Debug.LogWarning($"Resources.Load: no resource at \"{path}\" ({systemTypeInstance.Name}); no asset files exist here.");
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            Load(path, type);
            return new ResourceRequest();
        }

        /// <summary>
        /// Completes with nothing freed, while Unity unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest()
            : base(null)
        {
        }

        public Object asset => null;
        public Object[] allAssets => Array.Empty<Object>();
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest()
            : base(null)
        {
        }

        public AssetBundle assetBundle => null;
    }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        /// <summary>
        /// Nothing in this stub adds to the list, so the result is empty, while Unity lists every
        /// bundle currently loaded.
        /// </summary>
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();

        // Bundle files cannot be read here, so every load fails as it does for a missing file.
        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogError($"Unable to open archive file: {path} (asset bundles cannot be read here).");
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            LoadFromFile(path);
            return new AssetBundleCreateRequest();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();

        public bool isStreamedSceneAssetBundle => false;
        public bool Contains(string name) => false;
        public string[] GetAllAssetNames() => Array.Empty<string>();
        public string[] GetAllScenePaths() => Array.Empty<string>();
        public T LoadAsset<T>(string name) where T : Object => null;
        public Object LoadAsset(string name) => null;
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest();
        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest();
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest();
        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);
    }

    public struct PropertyName : IEquatable<PropertyName>
    {
        internal readonly int id;

        public PropertyName(string name)
        {
            id = string.IsNullOrEmpty(name) ? 0 : Animator.StringToHash(name);
        }

        public PropertyName(int id)
        {
            this.id = id;
        }

        public static bool IsNullOrEmpty(PropertyName prop) => prop.id == 0;
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public static implicit operator PropertyName(int id) => new PropertyName(id);
        public static bool operator ==(PropertyName lhs, PropertyName rhs) => lhs.id == rhs.id;
        public static bool operator !=(PropertyName lhs, PropertyName rhs) => lhs.id != rhs.id;
        public bool Equals(PropertyName other) => id == other.id;
        public override bool Equals(object other) => other is PropertyName name && Equals(name);
        public override int GetHashCode() => id;
        public override string ToString() => $"Unknown:{id}";
    }
}
