/*
 * Base class for the controllers. It finds one override type in the Volume on the same GameObject,
 * or adds it.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Gardador.SBW
{
    public class VolumeController : MonoBehaviour
    {
        public T GetVolumeComponent<T>(bool forceAdd) where T : VolumeComponent
        {
            Volume volume = GetComponent<Volume>();

            if (volume != null)
            {
                if (volume.profile.TryGet(out T volumeComponent))
                    return volumeComponent;
                else
                {
                    Debug.LogWarning("'" + typeof(T).Name + "' not found.", volume);
                    if (forceAdd)
                        return volume.profile.Add<T>(overrides: true);
                }
            }
            // Reached when there is no Volume, or when the type is missing and forceAdd is false.
            // The controllers then try again on their next Update.
            return null;
        }
    }
}
