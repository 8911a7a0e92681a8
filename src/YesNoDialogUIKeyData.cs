/*
 * An asset holding two inspector-set strings, the yes/no dialog and unlock dialog view keys,
 * exposed read-only through IYesNoDialogUIKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "YesNoDialogUIKeyData", menuName = "Gardador/SBW/YesNoDialogUIKeyData")]
    public class YesNoDialogUIKeyData : ScriptableObject, IYesNoDialogUIKeyData
    {
        [SerializeField] private string yesNoDialogViewKey;
        [SerializeField] private string unlockDialogViewKey;

        public string YesNoDialogViewKey => yesNoDialogViewKey;
        public string UnlockDialogViewKey => unlockDialogViewKey;
    }
}
