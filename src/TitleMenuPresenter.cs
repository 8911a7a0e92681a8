/*
 * Builds and runs the title menu: it fills the page with one button per shown menu type, wires
 * each button's select, deselect and submit events, and routes a submit to the matching screen,
 * scene load or game exit. Initialize finds both page containers, switches input to the UI map,
 * waits for the save summaries to load and then builds the buttons. The list is rebuilt on each
 * push or pop entry and whenever the model asks for it. Button callbacks only run while neither
 * container is in transition and the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
	public class TitleMenuPresenter : BasePagePresenter
	{
		[SerializeField]
		private TitleMenuPageView pageView;

		[Inject]
		private ITitleModelSetter model;

		private readonly CompositeDisposable buttonsDisposables = new();

		private InputActionMapSwitcher inputActionMapSwitcher;

		private PageContainer mainPageContainer;
		private PageContainer titlePageContainer;

		public override IEnumerator Initialize()
		{
			mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
			titlePageContainer = PageContainer.Find(model.TitlePageContainerKey);

			model.SetPlayerInput();
			inputActionMapSwitcher = new InputActionMapSwitcher(model.PlayerInput);
			inputActionMapSwitcher.SwitchUI();

			model.SaveLoadEvent.LoadSummaries();
			// Button setup needs the loaded summaries, since whether a save file exists decides
			// which buttons appear.
			yield return new WaitWhile(() => model.SaveLoadEvent.LoadingSummaries);

			SetupButtons(IsExistsSaveFile());

			ResetCursor();

			pageView.ScrollView.SetSelectIndex(0);

			model.OnResetCursor
				.TakeUntilDestroy(this)
				.Subscribe(_ => ResetCursor());

			model.OnResetButtonList
				.TakeUntilDestroy(this)
				.Subscribe(_ => ResetButtonList(IsExistsSaveFile()).Forget());
		}

		public override IEnumerator WillPushEnter()
		{
			ResetButtonList(IsExistsSaveFile()).Forget();
			ResetCursor();

			yield break;
		}

		public override IEnumerator WillPopEnter()
		{
			ResetButtonList(IsExistsSaveFile()).Forget();
			ResetCursor();

			yield break;
		}

		private void SetupButtons(bool isExistsSaveFile = true)
		{
			// Ends the subscriptions of the previous build so rebuilt buttons do not keep the old
			// handlers.
			buttonsDisposables?.Clear();

			var showTitleMenuButtonTypes = model.ShowTitleMenuButtonTypeList.ToList();

			// Example: shown types [NewGame, Continue, Option] give [Continue, Option] when a save
			// exists, and [NewGame, Option] when none does.
			if (isExistsSaveFile)
			{
				showTitleMenuButtonTypes.RemoveAll(x => x == TitleMenuButtonType.NewGame);
			}
			else
			{
				showTitleMenuButtonTypes.RemoveAll(x => x == TitleMenuButtonType.Continue);
			}

			IReadOnlyList<IUIButtonSetter> buttons = pageView.CreateButtons(showTitleMenuButtonTypes.Count);
			for (int i = 0; i < buttons.Count; ++i)
			{
				ITitleMenuButtonSetter titleMenuButton = buttons[i].GameObject.GetComponent<ITitleMenuButtonSetter>();
				// Button i takes the type at position i of the filtered list, so the button order
				// follows the model's order.
				SetupButton(i, showTitleMenuButtonTypes[i], titleMenuButton);
			}
		}

		private void SetupButton(int index, TitleMenuButtonType type, ITitleMenuButtonSetter button)
		{
			button.SetLabelEntryKey(model.FindButtonLabelEntryKey(type));

			// Sets the starting highlight from the current index; later changes come through the
			// page view's own subscription.
			bool select = index == pageView.ScrollView.SelectButtonIndex.Value;
			button.SetSelectionImageEnable(select);
			button.SetColor(select);

			button.Button.OnSelectCallback
				.Where(a => IsEnableInput())
				.Subscribe(_ =>
				{
					pageView.DescriptionTextCursor.SetPosition(button.Button.Transform);
					pageView.DescriptionTextCursor.SetDescriptionTextEntryName(model.FindButtonDescriptionText(type));
					// On select the description cursor moves to the button, the stored index
					// becomes this one and the list scrolls to it with animation.
					pageView.ScrollView.SetSelectIndex(index);
					pageView.ScrollView.Scroll(index, true);
				})
				.AddTo(buttonsDisposables);
			button.Button.OnDeselectCallback
				.Where(a => IsEnableInput())
				.Subscribe(_ => Sound.SE.CursorB())
				.AddTo(buttonsDisposables);
			button.Button.OnSubmitCallback
				.Where(a => IsEnableInput())
				.Subscribe(_ =>
				{
					// Stored in the model so the OnResetCursor handler below can reselect this
					// button later.
					model.SetSelectButtonIndex(index);
					OnSubmitButton(type, mainPageContainer);
				})
				.AddTo(buttonsDisposables);

			inputActionMapSwitcher.InputActions.UI.Cancel.PerformedAsObservable()
				.Where(a => IsEnableInput())
				.Subscribe(a =>
				{
					Sound.SE.CancelA();

					titlePageContainer.Pop(true);
				})
				.AddTo(buttonsDisposables);

			model.OnResetCursor
				.Where(a => IsEnableInput())
				.Subscribe(_ =>
				{
					pageView.SetEnableAllButton(true);
					pageView.ScrollView.SelectButton(model.SelectButtonIndex);
					model.PlayBGM();
				})
				.AddTo(buttonsDisposables);

			bool IsEnableInput()
			{
				return !titlePageContainer.IsInTransition &&
					!mainPageContainer.IsInTransition &&
					gameObject.activeInHierarchy;
			}
		}

		private async UniTask ResetButtonList(bool isExistsSaveFile, CancellationToken token = default)
		{
			// Old buttons are destroyed before SetupButtons creates new ones; the task then
			// completes once the title container stops transitioning.
			pageView.ScrollView.DestroyButtons();

			SetupButtons(isExistsSaveFile);

			await UniTask.WaitWhile(() => titlePageContainer.IsInTransition, PlayerLoopTiming.FixedUpdate, token);
		}

		private void ResetCursor()
		{
			// Re-applies the stored index and scrolls to it without animation, keeping the list
			// position after a rebuild.
			int selectButtonIndex = pageView.ScrollView.SelectButtonIndex.Value;

			pageView.ScrollView.SetSelectIndex(selectButtonIndex);
			pageView.ScrollView.Scroll(selectButtonIndex, false);
		}

		private void OnSubmitButton(TitleMenuButtonType type, PageContainer mainPageContainer)
		{
			switch (type)
			{
				case TitleMenuButtonType.NewGame:
					Sound.SE.DecidedA();
					// Buttons are disabled before leaving the menu; the OnResetCursor handler in
					// SetupButton enables them again.
					pageView.SetEnableAllButton(false);
					model.SaveLoadEvent.NewGame();
					mainPageContainer.Push(model.DifficultyMenuViewKey, true, true);
					break;
				case TitleMenuButtonType.Continue:
					Sound.SE.DecidedA();
					pageView.SetEnableAllButton(false);
					model.LoadStageSelectMapScene();
					break;
				case TitleMenuButtonType.FileSelect:
					Sound.SE.DecidedA();
					pageView.SetEnableAllButton(false);
					mainPageContainer.Push(model.FileSelectMenuViewKey, true, true);
					break;
				case TitleMenuButtonType.Collection:
					Sound.SE.DecidedA();
					pageView.SetEnableAllButton(false);
					mainPageContainer.Push(model.CollectionKeyData.CollectionSelectMenuKey, true, true);
					break;
				// Dlc only plays a cancel sound and leaves the buttons enabled.
				case TitleMenuButtonType.Dlc:
					Sound.SE.CancelB();
					break;
				case TitleMenuButtonType.Option:
					Sound.SE.DecidedA();
					pageView.SetEnableAllButton(false);
					mainPageContainer.Push(model.TopOptionViewKey, true, true);
					break;
				case TitleMenuButtonType.ExitGame:
					Sound.SE.DecidedA();
					SteamManager.TryShutdown();
					Application.Quit();
					break;
			}
		}

		private bool IsExistsSaveFile()
		{
			ISaveLoadEventSetter saveLoadEvent = model.SaveLoadEvent;
			// Looks up the entry for the current save slot number in the loaded file list.
			return saveLoadEvent.FileInfos[saveLoadEvent.SaveFileNumber].Exists;
		}

		private void Awake()
		{
			pageView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			buttonsDisposables?.Clear();

			inputActionMapSwitcher.Dispose();

			pageView.DestroyCursor();

			pageView.RemoveLifecycleEvent(this);
		}
	}
}
