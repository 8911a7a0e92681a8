/*
 * Destroys its own GameObject lifeTime seconds after Start runs; the default is 15 seconds.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class TimeOutDestroy : MonoBehaviour
    {
        [SerializeField]
        private float lifeTime = 15.0f;

        void Start()
        {
            Destroy(gameObject, lifeTime);
        }
    }
}
