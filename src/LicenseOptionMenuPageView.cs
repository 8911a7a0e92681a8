/*
 * Page view for the license screen: exposes its scroll rect to the caller and sets the license
 * body through the TextMeshPro text component.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using TMPro;
using UniRx;

namespace Gardador.SBW
{
    public class LicenseOptionMenuPageView : Page
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private TMP_Text licenseText;

        public ScrollRect ScrollRect => scrollRect;

        public void SetLicenseText(string text)
        {
            licenseText.SetText(text);
        }
    }
}
