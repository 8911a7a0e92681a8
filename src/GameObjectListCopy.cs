/*
 * Replaces the contents of the to list with the elements of the from list, in order. If either
 * list is null, it logs an error and reports failure.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームオブジェクトのリストをコピーする
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/GameObjectList/Copy")]
    public class GameObjectListCopy : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<GameObject>> from;
        [SerializeField] private FlexibleField<IList<GameObject>> to;

        protected override void OnExecute()
        {
            var fromList = from.value;
            if (fromList == null)
            {
                Debug.LogError("FromList is null");
                FinishExecute(false);
                return;
            }
            var toList = to.value;
            if (toList == null)
            {
                Debug.LogError("ToList is null");
                FinishExecute(false);
                return;
            }
            // The destination is cleared first, so it ends with exactly the source items; if both
            // fields point at one list, this clear empties it before the copy and it ends empty.
            toList.Clear();
            foreach (var item in fromList)
            {
                toList.Add(item);
            }

            FinishExecute(true);
        }
    }
}
