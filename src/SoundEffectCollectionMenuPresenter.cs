/*
 * Presents the sound effect menu: Initialize creates one named button per sound group name from
 * the model. Select moves the cursor, records the index and scrolls to it, and submit plays that
 * group. The Cancel action completes the cursor and pops the main page container. Every handler is
 * gated by CanPageViewOperate, which allows input only while the main page container isn't
 * transitioning and the object is active.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation;
using Zenject;

namespace Gardador.SBW {
    public class SoundEffectCollectionMenuPresenter : BasePagePresenter {
        [SerializeField] private SoundEffectCollectionMenuPageView pageView;
        [Inject] private ISoundEffectCollectionModelSetter model;

        public override IEnumerator Initialize() {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);

            // Index 0 is selected before any buttons are created.
            pageView.ScrollView.SetSelectIndex(0);
            
            var soundGroupNames = model.SoundGroupNames;

            for ( int i = 0; i < soundGroupNames.Count; i++ ) {
                int index = i;
                var button = pageView.CreateButton();
                string name = soundGroupNames[index];
                button.SetNameText(name);
                
                button.Button.OnSelectCallback.TakeUntilDestroy(this)
                    .Where(_ => CanPageViewOperate())
                    .Subscribe(_ => {
                        pageView.Cursor.SetPosition(button.Button.Transform);
                        pageView.ScrollView.SetSelectIndex(index);
                        pageView.ScrollView.Scroll(index, true);
                    });
                
                button.Button.OnSubmitCallback.TakeUntilDestroy(this)
                    .Where(_ => CanPageViewOperate()).Subscribe(_ => {
                        model.Play(name);
                    });
            }
            
            // Cancel is looked up by name on the current action map, so the model's PlayerInput
            // must be set, with a map holding a Cancel action, before Initialize runs.
            model.PlayerInput.currentActionMap.FindAction("Cancel").PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => CanPageViewOperate()).Subscribe(
                    _ => {
                        SE.CancelA();
                        pageView.Cursor.Complete();
                        mainPageContainer.Pop(true);
                    });
            yield break;
        }
        
        /// <summary>
        /// Re-enables every button when this page returns through a pop.
        /// </summary>
        public override IEnumerator WillPopEnter() {
            pageView.SetEnableAllButton(true);
            yield break;
        }
        
        private bool CanPageViewOperate() {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            return mainPageContainer.IsInTransition == false && gameObject.activeInHierarchy;
        }
        
        private void Awake() {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy() {
            pageView.DestroyCursor();
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
