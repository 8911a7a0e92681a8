/*
 * An Addressables AssetReference that accepts only assets whose path ends in ".unity", so it can
 * point only at scene files.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// シーンの AssetReference
    /// </summary>
    [System.Serializable]
    public class AssetReferenceScene : AssetReference
    {
        public AssetReferenceScene(string guid) : base(guid) {}
        public override bool ValidateAsset(string path)
        {
            return path.EndsWith(".unity");
        }
    }
}
