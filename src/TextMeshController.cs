/*
 * Keeps the rect of the attached TextMeshPro UI element sized to its text's preferred width and
 * height. It does this once at Start and again whenever the text string changes, which UniRx
 * checks every frame.
 */
using UniRx;
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    public class TextMeshController : MonoBehaviour
    {
        private TextMeshProUGUI textMeshPro;
        
        private void Start()
        {
            textMeshPro = GetComponent<TextMeshProUGUI>();

            SetSize();
            
            textMeshPro
                .ObserveEveryValueChanged(x=>x.text)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    SetSize();
                });
        }

        private void SetSize()
        {
            textMeshPro.rectTransform.sizeDelta = new Vector2(textMeshPro.preferredWidth, textMeshPro.preferredHeight);
        }
    }
}
