// Stand-in for prefab and ScriptableObject assets: prefabs are GameObjects outside every scene whose behaviours never run; Instantiate makes live copies; each asset is found by its name as its Addressables address.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        static readonly Dictionary<string, Object> byAddress = new Dictionary<string, Object>();

        static Prefabs()
        {
            EngineLoop.Resetting += byAddress.Clear;
        }

        public static GameObject Create(string name, params Type[] components)
        {
            GameObject prefab = new GameObject(name, true);
            prefab.Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                prefab.AddComponent(type);
            }
            byAddress[name] = prefab;
            return prefab;
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            byAddress[name] = asset;
            return asset;
        }

        // The last prefab or asset made under that address, while it is not destroyed.
        internal static Object Find(string address)
        {
            return address != null && byAddress.TryGetValue(address, out Object asset) && asset ? asset : null;
        }

        public static bool IsPrefab(GameObject gameObject)
        {
            return gameObject.transform.root.gameObject.isAsset;
        }
    }
}
