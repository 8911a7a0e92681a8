// Stand-in for prefab assets: GameObjects outside every scene whose behaviours never run; Instantiate makes live copies.
using System;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        public static GameObject Create(string name, params Type[] components)
        {
            GameObject prefab = new GameObject(name, true);
            prefab.Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        public static bool IsPrefab(GameObject gameObject)
        {
            return gameObject.transform.root.gameObject.isAsset;
        }
    }
}
