/*
 * Adds entering and leaving a panel, submitting, and resetting the menu.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageSelectMapMenuModelSetter : IStageSelectMapMenuModel
    {
        void EnterStageSelectPanel(Transform transform);
        void ExitStageSelectPanel();
        void Submit();
        void Reset();
    }

}
