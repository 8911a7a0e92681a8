/*
 * Holds the button list, the selected index and the Scroller shared by the grid, horizontal and
 * vertical views, which override Initialize and CreateButtons to fill the list and then configure
 * navigation and scrolling. The stored SelectButtonIndex is replayed through page or modal
 * lifecycle hooks, scrolling instantly before the screen enters and selecting the button once it
 * has entered. Selection goes through a MultiplayerEventSystem when one is set, else through the
 * button itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class ScrollViewBase : MonoBehaviour, IScrollViewSetter, IScrollView
    {
        protected ScrollRect ScrollRect => scrollRect;

        protected Scroller Scroller => scroller;

        protected bool IsLooping => isLooping;

        public IReadOnlyList<IUIButtonSetter> Buttons => buttons;

        public IReadOnlyReactiveProperty<int> SelectButtonIndex => selectButtonIndex;

        public Transform Content => scrollRect.content;

        [SerializeField]
        private ScrollRect scrollRect = default;

        /// <summary>
        /// Rows or columns kept between the target and the edge of the view when scrolling; passed
        /// straight to Scroller.ScrollTo.
        /// </summary>
        [SerializeField]
        private int scrollOffset = default;

        [SerializeField]
        private bool isLooping = true;

        [SerializeField]
        private MultiplayerEventSystem multiplayerEventSystem = default;

        [Inject]
        private IScrollViewSettingData settingData = default;

        /// <summary>
        /// Instantiating through the container lets Zenject inject into the new buttons.
        /// </summary>
        [Inject]
        private DiContainer container = default;

        private readonly ReactiveProperty<int> selectButtonIndex = new();

        private readonly List<IUIButtonSetter> buttons = new();

        private Scroller scroller = new();

        private AnonymousPageLifecycleEvent pageLifecycleEvent = default;

        private AnonymousModalLifecycleEvent modalLifecycleEvent = default;


        /// <summary>
        /// Appends to the list without clearing, so buttons added by earlier calls stay in it.
        /// </summary>
        public virtual void Initialize(GameObject buttonPrefab, IReadOnlyList<IUIButtonSetter> buttons)
        {
            foreach (IUIButtonSetter button in buttons)
            {
                this.buttons.Add(button);
            }
        }


        /// <summary>
        /// Returns the whole list, including buttons added earlier, not only the new ones.
        /// </summary>
        public virtual IReadOnlyList<IUIButtonSetter> CreateButtons(IUIButtonSetter buttonPrefab, int buttonCount)
        {
            for (int i = 0; i < buttonCount; i++)
            {
                IUIButtonSetter prefab = container.InstantiatePrefabForComponent<IUIButtonSetter>(
                    buttonPrefab.GameObject, scrollRect.content);

                buttons.Add(prefab);
            }

            return buttons;
        }


        public void DestroyButtons()
        {
            foreach (IUIButtonSetter button in buttons)
            {
                Destroy(button.GameObject);
            }

            buttons.Clear();

            // Object.Destroy takes effect at the end of the frame, so the content's childCount,
            // which Scroll uses, still includes the old buttons until then.
            Scroller.ResetPreviousIndex(false);
        }


        public void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem)
        {
            this.multiplayerEventSystem = multiplayerEventSystem;
        }


        public void Scroll(int index, bool isPlayAnimation = false)
        {
            float duration = isPlayAnimation ? settingData.Duration : 0f;
            // The item count comes from the content's children, not the button list.
            scroller.ScrollTo(index, scrollRect.content.childCount, 
                duration, scrollOffset);
        }


        public void SelectButton(int index)
        {
            if (buttons.Count <= 0 || index >= buttons.Count)
            {
                return;
            }

            IUIButtonSetter button = buttons[index];
            if (multiplayerEventSystem == null)
            {
                button.Select();
                return;
            }
            
            // SetSelectedGameObject is refused while the event system is mid-selection, so the
            // request is dropped in that case.
            if (!multiplayerEventSystem.alreadySelecting)
            {
                multiplayerEventSystem.SetSelectedGameObject(button.Transform.gameObject);
            }
        }

        public void SetSelectIndex(int index)
        {
            selectButtonIndex.Value = index;
        }

        public void AddLifecycleEvent(Page page)
        {
            // Only the will/did push-enter and pop-enter slots get handlers; the instance is kept
            // so RemoveLifecycleEvent can unregister the same object.
            pageLifecycleEvent = new AnonymousPageLifecycleEvent(
                null,
                OnWillPushEnter,
                OnDidPushEnter,
                null,
                null,
                OnWillPopEnter,
                OnDidPopEnter,
                null,
                null,
                null);

            page.AddLifecycleEvent(pageLifecycleEvent);
        }

        public void AddLifecycleEvent(Modal modal)
        {
            modalLifecycleEvent = new AnonymousModalLifecycleEvent(
                null,
                OnWillPushEnter,
                OnDidPushEnter,
                null,
                null,
                OnWillPopEnter,
                OnDidPopEnter,
                null,
                null,
                null);

            modal.AddLifecycleEvent(modalLifecycleEvent);
        }


        public void RemoveLifecycleEvent(Page page)
        {
            if (pageLifecycleEvent == null) return;
            page.RemoveLifecycleEvent(pageLifecycleEvent);
        }

        public void RemoveLifecycleEvent(Modal modal)
        {
            if (modalLifecycleEvent == null) return;
            modal.RemoveLifecycleEvent(modalLifecycleEvent);
        }


        public IObservable<Vector2> OnScrollValueChangedAsObservable()
        {
            return scrollRect.OnValueChangedAsObservable();
        }


        private IEnumerator OnWillPopEnter()
        {
            // Jumping without animation before the transition means the list is already positioned
            // when the screen appears.
            Scroll(selectButtonIndex.Value, false);
            yield break;
        }


        private void OnDidPopEnter()
        {
            SelectButton(selectButtonIndex.Value);
        }


        private IEnumerator OnWillPushEnter()
        {
            Scroll(selectButtonIndex.Value, false);
            yield break;
        }


        private void OnDidPushEnter()
        {
            SelectButton(selectButtonIndex.Value);
        }


        private void OnDestroy()
        {
            // Stops any running scroll tween before the ScrollRect goes away.
            scroller.ScrollEnd();
            container = null;
        }

        public bool IsContentWithinViewport(RectTransform uiButtonRectTransform)
        {
            Rect buttonRect = uiButtonRectTransform.rect;

            float buttonTopY = uiButtonRectTransform.localPosition.y - buttonRect.y;
            float buttonBottomY = buttonTopY - buttonRect.height;

            float scrollHeight = scrollRect.viewport.rect.height;
            // The visible band runs from the negated content offset down by the viewport height;
            // with an offset of 200 and height 300 it spans -200 to -500, and a button from -150
            // to -250 overlaps it, so the method returns true.
            float viewportTopY = -scrollRect.content.anchoredPosition.y;
            float viewportBottomY = viewportTopY - scrollHeight;

            if (buttonBottomY > viewportTopY)
            {
                return false;
            }

            if (buttonTopY < viewportBottomY)
            {
                return false;
            }

            return true;
        }
    }
}
