/*
 * Sets one score pop-up's color, text and a size picked by a top-score flag, then shows it at a
 * world position.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IResultScorePopUpTextSetter
    {
        void SetColor(Color color);
        void SetText(string text);
        void SetFontSize(bool isTopScore);
        void PopUp(Vector3 worldPosition);
    }

}
