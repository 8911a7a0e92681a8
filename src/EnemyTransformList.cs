/*
 * Component naming several transforms under one id. The transform dictionary copies them into its
 * own list when the enemy initializes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// EnemyTransformId に紐づくTransformをリストで管理する
    /// </summary>
    public class EnemyTransformList : MonoBehaviour
    {
        [SerializeField]
        private EnemyTransformId id;

        [SerializeField]
        private List<Transform> transforms;

        public EnemyTransformId Id => id;

        public IReadOnlyList<Transform> Transforms => transforms;
    }
}
