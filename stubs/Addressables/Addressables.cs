// Stand-in for Unity's Addressables: a scene key loads an empty scene of that name, art types load as blank placeholders, a prefab made by Prefabs.Create or an asset made by Prefabs.Asset is found under its name; other assets are not found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly string[] artTypeNames =
        {
            "UnityEngine.Sprite", "UnityEngine.Texture", "UnityEngine.AudioClip", "UnityEngine.Material", "UnityEngine.Font",
            "UnityEngine.Audio.AudioMixer", "UnityEngine.Video.VideoClip", "TMPro.TMP_FontAsset", "TMPro.TMP_SpriteAsset"
        };
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();
        static readonly HashSet<GameObject> instances = new HashSet<GameObject>();
        static readonly Dictionary<int, StandInOperation> sceneLoads = new Dictionary<int, StandInOperation>();

        static Addressables()
        {
            EngineLoop.Resetting += placeholders.Clear;
            EngineLoop.Resetting += instances.Clear;
            EngineLoop.Resetting += sceneLoads.Clear;
        }

        internal static bool IsArt(Type type)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                if (Array.IndexOf(artTypeNames, current.FullName) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        // The same key and type give the same placeholder until it is destroyed or the loop is reset.
        internal static Object LoadNow(object key, Type type)
        {
            string name = KeyName(key);
            Object found = Prefabs.Find(name);
            GameObject prefab = found as GameObject;
            if (found != null && type.IsInstanceOfType(found))
            {
                return found;
            }
            if (prefab != null && typeof(Component).IsAssignableFrom(type) && prefab.GetComponent(type) != null)
            {
                return prefab.GetComponent(type);
            }
            if (!IsArt(type))
            {
                string message = "[Addressables] no asset for key '" + name + "' (no prefab or asset made under that address, and no asset files exist here)";
                Debug.LogError(message);
                throw new Exception(message);
            }
            if (placeholders.TryGetValue((name, type), out Object asset) && asset != null)
            {
                return asset;
            }
            asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Blank(type);
            asset.name = name;
            placeholders[(name, type)] = asset;
            return asset;
        }

        // The constructor with the fewest arguments (copy constructors aside), given default values: a 0x0 texture, a material with no shader.
        static Object Blank(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(candidate => candidate.GetParameters().All(parameter => !parameter.ParameterType.IsAssignableFrom(type)))
                .OrderBy(candidate => candidate.GetParameters().Length).First();
            return (Object)constructor.Invoke(constructor.GetParameters().Select(parameter => parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null).ToArray());
        }

        internal static string KeyName(object key)
        {
            return key is AssetReference reference ? reference.RuntimeKey?.ToString() : key?.ToString();
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            return new AsyncOperationHandle<TObject>(StandInOperation.NextFrame(() => LoadNow(key, typeof(TObject))));
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            // activateOnLoad and priority are ignored, so the scene always activates, whereas the
            // real call with activateOnLoad false holds the scene until ActivateAsync.
            StandInOperation operation = null;
            operation = StandInOperation.SceneLoad(() =>
            {
                SceneInstance instance = new SceneInstance(Scenes.Create(KeyName(key), loadMode));
                sceneLoads[instance.Scene.handle] = operation;
                return instance;
            });
            return new AsyncOperationHandle<SceneInstance>(operation);
        }

        // Releases the handle that loaded the scene and unloads it on the next frame; the returned handle completes then.
        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true)
        {
            if (sceneLoads.Remove(scene.Scene.handle, out StandInOperation load))
            {
                load.Released = true;
            }
            return new AsyncOperationHandle<SceneInstance>(StandInOperation.NextFrame(() =>
            {
                Scenes.SceneData data = Scenes.Find(scene.Scene.handle);
                if (data == null || !data.isLoaded)
                {
                    throw new Exception("[Addressables] cannot unload a scene that is not loaded");
                }
                Scenes.Unload(data);
                return scene;
            }));
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return new AsyncOperationHandle<GameObject>(StandInOperation.NextFrame(() =>
            {
                GameObject instance = Object.Instantiate((GameObject)LoadNow(key, typeof(GameObject)), parent, instantiateInWorldSpace);
                instances.Add(instance);
                return instance;
            }));
        }

        public static void Release(AsyncOperationHandle handle)
        {
            if (!handle.IsValid())
            {
                Debug.LogError("Addressables.Release was called on an invalid operation handle");
                return;
            }
            // Only marks the operation released so its handles turn invalid; no reference count is
            // kept and nothing is unloaded, unlike the real Release, which unloads once the count
            // reaches zero.
            handle.Operation.Released = true;
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            Release((AsyncOperationHandle)handle);
        }

        // Destroys an instance that InstantiateAsync made; any other object is left alone.
        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null || !instances.Remove(instance))
            {
                return false;
            }
            Object.Destroy(instance);
            return true;
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField]
        string m_AssetGUID = string.Empty;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid ?? string.Empty;
        }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        public AsyncOperationHandle OperationHandle { get; internal set; }
        public Object Asset => OperationHandle.IsValid() ? OperationHandle.Result as Object : null;
        public bool IsDone => OperationHandle.IsDone;

        public bool IsValid()
        {
            return OperationHandle.IsValid();
        }

        public virtual bool RuntimeKeyIsValid()
        {
            // Any non-empty GUID string counts as valid here, whereas the real check requires the
            // key to parse as a GUID.
            return !string.IsNullOrEmpty(m_AssetGUID);
        }

        public virtual bool ValidateAsset(string path)
        {
            return true;
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            if (OperationHandle.IsValid())
            {
                Debug.LogError("Attempting to load AssetReference that has already been loaded. Handle is exposed through getter OperationHandle");
                return OperationHandle.Convert<TObject>();
            }
            AsyncOperationHandle<TObject> handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            OperationHandle = handle;
            return handle;
        }

        public virtual AsyncOperationHandle<SceneInstance> LoadSceneAsync(LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            AsyncOperationHandle<SceneInstance> handle = Addressables.LoadSceneAsync(RuntimeKey, loadMode, activateOnLoad, priority);
            OperationHandle = handle;
            return handle;
        }

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return Addressables.InstantiateAsync(RuntimeKey, parent, instantiateInWorldSpace);
        }

        public virtual void ReleaseAsset()
        {
            if (!OperationHandle.IsValid())
            {
                Debug.LogWarning("Cannot release a null or unloaded asset.");
                return;
            }
            Addressables.Release(OperationHandle);
            OperationHandle = default;
        }

        public virtual void ReleaseInstance(GameObject instance)
        {
            Addressables.ReleaseInstance(instance);
        }

        public override string ToString()
        {
            return "[" + m_AssetGUID + "]";
        }
    }

    /// <summary>
    /// ValidateAsset is not narrowed to TObject here, so every path passes, whereas the real typed
    /// reference checks the asset's type.
    /// </summary>
    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid)
        {
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync()
        {
            return LoadAssetAsync<TObject>();
        }
    }

    [Serializable]
    public class AssetReferenceGameObject : AssetReferenceT<GameObject>
    {
        public AssetReferenceGameObject(string guid) : base(guid)
        {
        }
    }

    [Serializable]
    public class AssetReferenceSprite : AssetReferenceT<Sprite>
    {
        public AssetReferenceSprite(string guid) : base(guid)
        {
        }
    }
}
