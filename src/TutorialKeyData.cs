/*
 * An asset holding five inspector-set strings for the tutorial views, the tips dialog and the sub
 * container, each exposed unchanged through a read-only ITutorialKeyData property.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "TutorialKeyData", menuName = "Gardador/SBW/TutorialKeyData")]
    public class TutorialKeyData : ScriptableObject, ITutorialKeyData
    {
        [SerializeField] private string tutorialViewKey;
        [SerializeField] private string tutorialMessageViewKey;
        [SerializeField] private string tutorialKeyGuideViewKey;
        [SerializeField] private string tutorialTipsDialogViewKey;
        /// <summary>
        /// The container key sits beside the view keys but is an independent string; nothing ties
        /// it to them.
        /// </summary>
        [SerializeField] private string tutorialSubContainerKey;

        public string TutorialViewKey => tutorialViewKey;
        public string TutorialMessageViewKey => tutorialMessageViewKey;
        public string TutorialKeyGuideViewKey => tutorialKeyGuideViewKey;
        public string TutorialTipsDialogViewKey => tutorialTipsDialogViewKey;
        public string TutorialSubContainerKey => tutorialSubContainerKey;
    }
}
