/*
 * Registers every listed transform in one shared EnemyStageObjectReference on Awake and removes
 * the same transforms on destroy, so the reference must be assigned and the list left unchanged in
 * between.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyStageObjectList : MonoBehaviour
    {
        [SerializeField]
        private List<Transform> list = new List<Transform>();
        [SerializeField]
        private EnemyStageObjectReference reference;

        private void Awake()
        {
            foreach (var item in list)
            {
                reference.AddReference(item);
            }
        }

        private void OnDestroy()
        {
            foreach (var item in list)
            {
                reference.RemoveReference(item);
            }
        }
    }
}
