/*
 * Page view that ties its collection list to the page lifecycle: it registers the list on Awake,
 * initializes it with the page, and on destroy removes the list's cursor before unregistering it.
 */
using System.Collections;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW {
    public class ModelNameListPageView : Page {

        [SerializeField] private CollectionList collectionList;
        
        public override IEnumerator Initialize() {
            collectionList.Initialize();
            yield break;
        }
    
        private void Awake() {
            collectionList.AddLifecycleEvent(this);
        }

        private void OnDestroy() {
            collectionList.DestroyCursor();
            collectionList.RemoveLifecycleEvent(this);
        }
    }
}
