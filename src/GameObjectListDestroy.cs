/*
 * Destroys each GameObject in the list and then empties it, so the list keeps no references to the
 * destroyed objects.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームオブジェクトのリストの要素を破棄して、リストをクリアする。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/GameObjectList/Destroy")]
    public class GameObjectListDestroy : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<GameObject>> list;

        protected override void OnExecute()
        {
            var localList = list.value;

            foreach (var element in localList)
            {
                // Unity carries out Destroy after the current update loop, so elements are still
                // present while this loop runs.
                Destroy(element);
            }
            localList.Clear();

            FinishExecute(true);
        }
    }
}
