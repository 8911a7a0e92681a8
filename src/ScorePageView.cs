/*
 * Shows an integer score as text on the page.
 */
using TMPro;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    /// <summary>
    /// スコア機能：MVPパターンのView
    /// </summary>
    public class ScorePageView : Page
    {
        [SerializeField] private TMP_Text text;

        public void SetText(int value)
        {
            text.SetText($"{value}");
        }
    }
}
