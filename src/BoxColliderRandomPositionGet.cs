/*
 * Picks a random point inside a BoxCollider's box and outputs it in world space; a missing
 * collider outputs Vector3.zero instead.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ボックスコライダー内のワールド座標をランダムで返す
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/BoxColliderRandomPositionGet")]
    public class BoxColliderRandomPositionGet : Calculator
    {
        [SerializeField] private FlexibleField<BoxCollider> boxCollider;
        [SerializeField] private OutputSlotVector3 output;

        public override void OnCalculate()
        {
            var collider = boxCollider.value;
            if (collider == null)
            {
                output.SetValue(Vector3.zero);
                return;
            }

            // The half extents bound each axis around the center; for size (2, 4, 6) the offsets
            // fall in [-1,1], [-2,2] and [-3,3], with both ends possible for float Random.Range.
            var collSize = collider.size / 2f;

            float rangeX = Random.Range(-collSize.x, collSize.x);
            float rangeY = Random.Range(-collSize.y, collSize.y);
            float rangeZ = Random.Range(-collSize.z, collSize.z);
            Vector3 pos = collider.transform.TransformPoint(collider.center + new Vector3(rangeX, rangeY, rangeZ));
            // The local point, center included, is transformed by the transform's position, rotation and scale.
            output.SetValue(pos);
        }
    }
}
