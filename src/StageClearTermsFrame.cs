/*
 * Frame that shows stage clear conditions by writing the given string into one text component.
 */
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    public class StageClearTermsFrame : MonoBehaviour, IStageClearTermsFrame
    {
        [SerializeField]
        private TMP_Text termsText = default;        

        public void SetText(string text)
        {
            termsText.SetText(text);
        }
    }
}
