// Stand-in for prefab assets: GameObjects outside every scene whose behaviours never run; Instantiate makes live copies; each is found by its name as its Addressables address.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        static readonly Dictionary<string, GameObject> byAddress = new Dictionary<string, GameObject>();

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

        // The last prefab made under that address, while it is not destroyed.
        internal static GameObject Find(string address)
        {
            return address != null && byAddress.TryGetValue(address, out GameObject prefab) && prefab ? prefab : null;
        }

        public static bool IsPrefab(GameObject gameObject)
        {
            return gameObject.transform.root.gameObject.isAsset;
        }
    }
}
