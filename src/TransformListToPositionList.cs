/*
 * Clears the position list, then fills it with the world positions of the transforms in order; the
 * values are a snapshot and do not follow later movement.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Transformリストから、ワールド座標リストに変換する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/TransformListToPositionList")]
    public class TransformListToPositionList : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<Transform>> transformList;
        [SerializeField] private FlexibleField<IList<Vector3>> positionList;

        protected override void OnExecute()
        {
            var fromList = transformList.value;
            var toList = positionList.value;
            toList.Clear();
            foreach (var item in fromList)
            {
                // Transform.position is the world-space position, not localPosition.
                toList.Add(item.position);
            }

            FinishExecute(true);
        }
    }
}
