/*
 * Page that shows a tutorial key guide and passes message entry keys to its key-guide element.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    /// <summary>
    /// 操作説明に表示させるキーガイド用のView
    /// </summary>
    public class TutorialKeyGuideView : Page
    {
        [SerializeField] private KeyGuide keyGuide;
        
        public void UpdateText(string entryKey)
        {
            keyGuide.UpdateText(entryKey);
        }
    }
}
