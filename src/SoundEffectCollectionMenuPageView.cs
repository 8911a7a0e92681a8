/*
 * Page view for the sound effect list: CreateButton instantiates the button prefab through
 * Zenject's DiContainer under the scroll view's content and keeps each instance in a list, which
 * SetEnableAllButton walks to toggle every button. Initialize hands the prefab and the buttons'
 * Button objects to the vertical scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW {

    public class SoundEffectCollectionMenuPageView : Page {

        [SerializeField] private VerticalScrollView verticalScrollView;
        [SerializeField] private Cursor cursor;
        [SerializeField] private SoundEffectNameButton buttonPrefab;

        [Inject] private DiContainer container;

        public IScrollViewSetter ScrollView => verticalScrollView;
        public ICursor Cursor => cursor;

        private readonly List<ISoundEffectNameButtonSetter> buttons = new List<ISoundEffectNameButtonSetter>();

        public override IEnumerator Initialize() {
            // ToList copies the buttons that exist at this moment; later CreateButton calls don't
            // add to the list passed to the scroll view.
            verticalScrollView.Initialize(buttonPrefab.gameObject, buttons.Select(x => x.Button).ToList());
            yield break;
        }

        public ISoundEffectNameButtonSetter CreateButton() {
            var buttonInstance = container.InstantiatePrefabForComponent<ISoundEffectNameButtonSetter>(buttonPrefab, verticalScrollView.Content);
            buttons.Add(buttonInstance);
            return buttonInstance;
        }

        /// <summary>
        /// Destroys the cursor's whole GameObject, not only its component.
        /// </summary>
        public void DestroyCursor() => Destroy(cursor.transform.gameObject);
        
        public void SetEnableAllButton(bool isEnable) {
            foreach (var button in buttons) {
                button.Button.SetEnable(isEnable);
            }
        }
        
        private void Awake() {
            verticalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy() {
            verticalScrollView.RemoveLifecycleEvent(this);
            container = null;
        }
    }
}
