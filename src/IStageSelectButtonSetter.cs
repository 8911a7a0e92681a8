/*
 * Sets a stage select button's selection image, name text, color by selection state and enabled
 * state; it builds on ITitleMenuButton.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IStageSelectButtonSetter : ITitleMenuButton
    {
        void SetSelectionImageEnable(bool isEnable);
        void SetNameText(string text);
        void SetColor(bool isSelect);
        void SetEnableButton(bool isEnable);
    }

}
