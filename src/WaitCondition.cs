/*
 * Re-evaluates its calculator condition list on every execution and finishes with success the
 * first time the check passes; until then it stays running.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 条件を満たすまで待つ
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/WaitCondition")]
    public class WaitCondition : ActionBehaviour
    {
        [SerializeField] private CalculatorConditionList conditionList = new CalculatorConditionList();


        protected override void OnExecute()
        {
            if(conditionList.CheckCondition())
            {
                FinishExecute(true);
            }
        }
    }
}
