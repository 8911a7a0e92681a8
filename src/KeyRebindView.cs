/*
 * Inspector-wired view for the key rebind page. It exposes its button prefab, rebind data, cursor,
 * button parent, scroll view, extra key guides and dialog key data as read-only properties for the
 * code that builds and drives the page.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class KeyRebindView : Page
    {
        [SerializeField]
        private KeyRebindButton keyRebindButtonPrefab;
        [SerializeField]
        private KeyRebindData keyRebindData;
        [SerializeField]
        private Cursor cursor;
        [SerializeField]
        private Transform contents;
        [SerializeField]
        private VerticalScrollView scrollView;
        [SerializeField]
        private KeyGuide[] additionalKeyGuide;
        [SerializeField]
        private YesNoDialogUIKeyData yesNoDialogUIKeyData;

        public KeyRebindButton KeyRebindButtonPrefab => keyRebindButtonPrefab;
        public KeyRebindData KeyRebindData => keyRebindData;
        public Cursor Cursor => cursor;
        /// <summary>
        /// The button parent is the serialized contents transform, exposed under a different
        /// property name.
        /// </summary>
        public Transform ButtonParent => contents;
        public VerticalScrollView ScrollView => scrollView;
        public KeyGuide[] AdditionalKeyGuide => additionalKeyGuide;
        public YesNoDialogUIKeyData YesNoDialogUIKeyData => yesNoDialogUIKeyData;
    }
}
