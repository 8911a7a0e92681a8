/*
 * Keeps the TextMeshProUGUI on this object using the font asset the localization system supplies
 * for the current locale, and runs in edit mode as well as play mode.
 */
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace Gardador.SBW
{
    [UnityEngine.ExecuteAlways]
    [UnityEngine.RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizeFont : LocalizedAssetBehaviour<TMP_FontAsset, LocalizedAsset<TMP_FontAsset>>
    {
        private TextMeshProUGUI textMeshPro;

        protected override void UpdateAsset(TMP_FontAsset font)
        {
            if (textMeshPro != null && textMeshPro.font != font)
            {
                textMeshPro.font = font;
            }
        }

        /// <summary>
        /// The text component is cached before base.OnEnable, so a font delivered during that call
        /// is applied; UpdateAsset skips the assignment while the field is null.
        /// </summary>
        protected override void OnEnable()
        {
            if(textMeshPro == null)
            {
                textMeshPro = GetComponent<TextMeshProUGUI>();
            }

            base.OnEnable();
        }
    }
}
