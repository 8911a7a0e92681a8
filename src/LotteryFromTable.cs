/*
 * Behaviour-tree calculator that outputs one object drawn from a lottery-table asset, or null when
 * no table is set. The output slot takes any UnityEngine.Object, so tables of any item type fit.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/LotteryFromTable")]
    public class LotteryFromTable : Calculator
    {
        [SerializeField]
        private FlexibleField<LotteryTableBase> lotteryTable;

        [SerializeField]
        private OutputSlotUnityObject result;

        public override void OnCalculate()
        {
            var table = lotteryTable.value;
            if (table == null)
            {
                // The cast fixes the argument's type for SetValue.
                result.SetValue((Object)null);
                return;
            }

            Object value = table.Lottery();
            result.SetValue(value);
        }
    }

    /// <summary>
    /// Base for lottery-table assets; each subclass reports its item type and draws one item per
    /// Lottery call.
    /// </summary>
    public abstract class LotteryTableBase : ScriptableObject
    {
        public abstract System.Type ItemType { get; }

        public abstract Object Lottery();
    }
}
