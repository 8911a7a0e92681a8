/*
 * Turns a Unity Selectable into an event source. Each EventSystem callback it receives (click,
 * pointer down and up, select, deselect, submit, cancel) is pushed as a Unit into its own UniRx
 * Subject, and callers subscribe through the read-only IObservable properties. The overriding
 * handlers only emit; they do not call the Selectable base versions. The navigation setters let
 * code wire explicit up, down, left and right neighbours between buttons. The enable and
 * selectable setters store flags that the matching properties read back.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Gardador.SBW
{
    [AddComponentMenu("Gardador/UI/UIButton", 0)]
    public class UIButton : Selectable, IPointerClickHandler, IEventSystemHandler, ISubmitHandler, ICancelHandler,
        IUIButtonSetter, IUIButton
    {
        /// <summary>
        /// Nothing in this class completes these subjects, so subscribers stay attached until they
        /// dispose their own subscriptions.
        /// </summary>
        private Subject<Unit> onClickCallback = new Subject<Unit>();
        private Subject<Unit> onDownCallback = new Subject<Unit>();
        private Subject<Unit> onUpCallback = new Subject<Unit>();
        private Subject<Unit> onSelectCallback = new Subject<Unit>();
        private Subject<Unit> onDeselectCallback = new Subject<Unit>();
        private Subject<Unit> onSubmitCallback = new Subject<Unit>();
        private Subject<Unit> onCancelCallback = new Subject<Unit>();

        /// <summary>
        /// This flag is only stored and reported through IsSelectable; nothing in this class
        /// consults it when selecting or navigating.
        /// </summary>
        private bool isSelectable = true;

        public Transform Transform => transform;
        public GameObject GameObject => gameObject;
        public IObservable<Unit> OnClickCallback => onClickCallback;
        public IObservable<Unit> OnDownCallback => onDownCallback;
        public IObservable<Unit> OnUpCallback => onUpCallback;
        public IObservable<Unit> OnSelectCallback => onSelectCallback;
        public IObservable<Unit> OnDeselectCallback => onDeselectCallback;
        public IObservable<Unit> OnSubmitCallback => onSubmitCallback;
        public IObservable<Unit> OnCancelCallback => onCancelCallback;
        public bool IsEnable => enabled;
        public bool IsSelectable => isSelectable;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClickCallback.OnNext(Unit.Default);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            onDownCallback.OnNext(Unit.Default);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            onUpCallback.OnNext(Unit.Default);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            onSelectCallback.OnNext(Unit.Default);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            onDeselectCallback.OnNext(Unit.Default);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            onSubmitCallback.OnNext(Unit.Default);
        }

        public void OnCancel(BaseEventData eventData)
        {
            onCancelCallback.OnNext(Unit.Default);
        }

        public override void Select()
        {
            base.Select();
        }

        public void SetSelectOnUp(UIButton button)
        {
            // Navigation is a struct, so it is copied, changed and assigned back. In Explicit mode
            // only the neighbours set by these methods are used, and unset directions lead
            // nowhere.
            var nav = navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = button;
            navigation = nav;
        }

        public void SetSelectOnDown(UIButton button)
        {
            var nav = navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnDown = button;
            navigation = nav;
        }

        public void SetSelectOnLeft(UIButton button)
        {
            var nav = navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnLeft = button;
            navigation = nav;
        }

        public void SetSelectOnRight(UIButton button)
        {
            var nav = navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnRight = button;
            navigation = nav;
        }

        public void SetEnable(bool value)
        {
            // Toggles the component's enabled state, which IsEnable reads back.
            enabled = value;
        }

        public void SetSelectable(bool value)
        {
            isSelectable = value;
        }
    }
}
