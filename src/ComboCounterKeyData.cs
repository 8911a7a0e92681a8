/*
 * Exposes a single editor-set string key for the combo counter view through IComboCounterKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ComboCounterKeyData", menuName = "Gardador/SBW/ComboCounterKeyData")]
    public class ComboCounterKeyData : ScriptableObject, IComboCounterKeyData
    {
        public string ComboCounterViewKey => comboCounterViewKey;

        [SerializeField] private string comboCounterViewKey;
    }
}
