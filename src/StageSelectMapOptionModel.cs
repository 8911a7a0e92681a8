/*
 * Tracks whether the stage select map option menu is open and publishes events when it opens, when
 * it closes after a pop exit, and when it is about to be pushed.
 */
using System;
using UniRx;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
	public class StageSelectMapOptionModel :
		IStageSelectMapOptionModelSetter,
		IStageSelectMapOptionModel
	{
		[Inject] private IOptionModelSetter optionModel;

		private readonly Subject<Unit> onOpenOptionMenu = new();
		private readonly Subject<Unit> onDipPopExitOptionMenu = new();
		private readonly Subject<Unit> onPostPushEnterOptionMenu = new();

		/// <summary>
		/// OpenMenu and OnNextDipPopExit flip this flag, so repeated opens or repeated closes
		/// publish no duplicate event.
		/// </summary>
		private bool isOpened = false;
		
		public IObservable<Unit> OnOpenOptionMenu => onOpenOptionMenu;
		public IObservable<Unit> OnDipPopExitOptionMenu => onDipPopExitOptionMenu;
		public IObservable<Unit> OnPostPushEnterOptionMenu => onPostPushEnterOptionMenu;

		public bool IsOpened => isOpened;

		public void OpenMenu()
		{
			if (isOpened) return;

			isOpened = true;
			onOpenOptionMenu.OnNext(Unit.Default);
		}

		public void OnNextDipPopExit()
		{
			if (!isOpened) return;

			isOpened = false;
			onDipPopExitOptionMenu.OnNext(Unit.Default);
		}
		
		/// <summary>
		/// Unlike the other two events, this one is published on every call without checking
		/// isOpened.
		/// </summary>
		public void OnWillPushEnterOptionMenu()
		{
			onPostPushEnterOptionMenu.OnNext(Unit.Default);
		}
		
		public void SetPlayerInput(PlayerInput playerInput)
		{
			// Hands the player input to the injected option model.
			optionModel.InitInputActionMapSwitcher(playerInput);
		}
	}
}
