/*
 * Tracks whether the in-game option menu is open and publishes open, close and push-enter events
 * through UniRx subjects. The input switcher and the scene-loading flag are passed through from
 * the injected option model.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class InGameOptionModel : IInGameOptionModelSetter, IInGameOptionModel
    {
        [Inject]
        private IOptionModelSetter optionModel;

        private readonly Subject<Unit> onOpenOptionMenu = new Subject<Unit>();
        private readonly Subject<Unit> onCloseOptionMenu = new Subject<Unit>();
        private readonly Subject<Unit> onPushEnterOptionMenu = new Subject<Unit>();
        private bool isOpened;

        public IObservable<Unit> OnOpenOptionMenu => onOpenOptionMenu;
        public IObservable<Unit> OnCloseOptionMenu => onCloseOptionMenu;
        public IObservable<Unit> OnPushEnterOptionMenu => onPushEnterOptionMenu;
        public InputActionMapSwitcher InputActionMapSwitcher => optionModel.InputActionMapSwitcher;
        public bool IsOpened => isOpened;
        public bool IsLoadingScene => optionModel.IsLoadingScene;

        public void OpenMenu()
        {
            // These guards stop a repeated OpenMenu, or a CloseMenu while closed, from raising a
            // second event.
            if (isOpened) return;
            isOpened = true;

            onOpenOptionMenu.OnNext(Unit.Default);
        }

        public void CloseMenu()
        {
            if (!isOpened) return;
            isOpened = false;

            onCloseOptionMenu.OnNext(Unit.Default);
        }

        /// <summary>
        /// Unlike open and close, this is not guarded and fires on every call.
        /// </summary>
        public void PushEnterOptionMenu() => onPushEnterOptionMenu.OnNext(Unit.Default);

        public void SetPlayerInput(UnityEngine.InputSystem.PlayerInput playerInput)
        {
            // Input setup is passed to the shared option model.
            optionModel.InitInputActionMapSwitcher(playerInput);
        }
    }
}
