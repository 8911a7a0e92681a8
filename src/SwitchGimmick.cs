/*
 * Adds saving and loading of the on state to a switch, keyed by uniqueObjectID, and creates a
 * SwitchGimmickCondition on the first save.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// スイッチ機能を持ったオブジェクトのクラス。
    /// </summary>
    public abstract class SwitchGimmick : SwitchGimmickBase, IAreaConditionSave
    {
        [SerializeField]
        private UniqueObjectID uniqueObjectID;

        protected abstract void OnLoaded();

        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            if (!areaCondition.TryGetGimmickCondition(id, out var condition))
            {
                condition = new SwitchGimmickCondition();
                areaCondition.TryAddGimmickCondition(id, condition);
            }

            (condition as SwitchGimmickCondition).SetIsSwitchOn(IsSwitchOn);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            if (areaCondition.TryGetGimmickCondition(id, out var gimmickCondition))
            {
                var switchGimmickCondition = gimmickCondition as SwitchGimmickCondition;
                // Assigned through the property rather than SetIsSwitchOn, so no OnPressed is
                // emitted and bindings do not fire; OnLoaded must refresh the visuals itself.
                // Nothing happens when no condition is stored.
                IsSwitchOn = switchGimmickCondition.IsSwitchOn;

                OnLoaded();
            }
        }
    }
}
