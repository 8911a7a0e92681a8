/*
 * Tags a transform with an EnemyTransformId for injection-based lookup; Target falls back to this
 * object's own transform when no separate target is assigned.
 */
using UnityEngine;
using UnityEngine.Serialization;
namespace Gardador.SBW
{
    /// <summary>
    /// 特定のID付きで定義したいTransform用。
    /// インジェクトで引っ張ることを前提に実装する。
    /// </summary>
    public class EnemyTransform : MonoBehaviour
    {
        [FormerlySerializedAs("labelObject")]
        [SerializeField]
        private EnemyTransformId id;
        [SerializeField]
        private Transform target;

        public EnemyTransformId Id => this.id;
        public Transform Target => ((target != null) ? target : transform);
    }
}
