/*
 * Appends the target GameObject to the given list and reports success; no check is made for a
 * duplicate or a null target.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームオブジェクトのリストに登録する。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/GameObjectList.Add")]
    public class GameObjectListAdd : ActionBehaviour
    {
        [SerializeField] private FlexibleGameObject target;
        [SerializeField] private FlexibleField<IList<GameObject>> list;


        protected override void OnExecute()
        {
            list.value.Add(target.value);
            FinishExecute(true);
        }
    }
}
