/*
 * Provides a controller sprite and an addressable reference to the controller image prefab.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IOptionControllerDataContents
    {
        Sprite ControllerSprite { get; }
        AssetReference ControllerImagePrefab { get; }
    }
}
