/*
 * Registers this object's transform in a shared EnemyStageObjectReference asset while it exists,
 * adding in Awake and removing in OnDestroy; without a reference it only logs the object's name.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    public class EnemyStageObject : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field name label.
        /// </summary>
        [SerializeField, FormerlySerializedAs("label")]
        private EnemyStageObjectReference reference;
        public EnemyStageObjectReference Reference
        {
            get
            {
                return reference;
            }
        }

        private void Awake()
        {
            if (reference == null)
            {
                Debug.Log("reference is NULL " + gameObject.name);
                return;
            }
            reference.AddReference(this.transform);
        }

        private void OnDestroy()
        {
            if (reference == null)
            {
                return;
            }
            reference.RemoveReference(this.transform);
        }
    }
}
