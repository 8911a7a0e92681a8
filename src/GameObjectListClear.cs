/*
 * Empties the GameObject list given by list and reports success; the objects themselves are not
 * destroyed.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームオブジェクトのリストをクリアする。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/GameObjectList/Clear")]
    public class GameObjectListClear : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<GameObject>> list;

        protected override void OnExecute()
        {
            // Every holder of this same IList instance sees it emptied.
            list.value.Clear();
            FinishExecute(true);
        }
    }
}
