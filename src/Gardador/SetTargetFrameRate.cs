/*
 * Applies a configured target frame rate once on Start, then removes this component.
 */
using UnityEngine;

namespace Gardador
{
    public class SetTargetFrameRate : MonoBehaviour
    {
        [SerializeField]
        int frameRate = 60;

        void Start()
        {
            Application.targetFrameRate = frameRate;
            Destroy(this);
        }
    }
}
