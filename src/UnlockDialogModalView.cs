/*
 * Yes/no dialog view that also shows a whole-number price.
 */
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    public class UnlockDialogModalView : YesNoDialogModalView
    {
        [SerializeField]
        private TMP_Text priceText = default!;

        public void SetPriceText(int amount)
        {
            priceText.SetText($"{amount}");
        }
    }
}
