/*
 * Shows the title menu's buttons in a vertical scroll view and keeps each button's highlight in
 * step with the scroll view's selected index. The presenter builds the buttons through
 * CreateButtons. On push or pop entry the page scrolls to the selected index without animation,
 * and once the entry finishes it selects that button; both steps wait until the scroll view holds
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;

using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation;
using UniRx;

namespace Gardador.SBW
{
	public class TitleMenuPageView : Page
	{
		[SerializeField]
		private VerticalScrollView verticalScrollView = default;

		[SerializeField]
		private TitleMenuButton titleMenuButtonPrefab = default;

		[SerializeField]
		private DescriptionTextCursor descriptionTextCursor = default;

		[SerializeField]
		private AssetReferenceScene opDemoLoadSceneReference = default;

		[SerializeField]
		private string opDemoSceneName = default;

		private readonly List<ITitleMenuButtonSetter> buttons = new();
		public IScrollViewSetter ScrollView => verticalScrollView;
		public IDescriptionTextCursor DescriptionTextCursor => descriptionTextCursor;
		public AssetReferenceScene OpDemoLoadSceneReference => opDemoLoadSceneReference;
		public string OpDemoSceneName => opDemoSceneName;

		public override IEnumerator WillPopEnter()
		{
			Scroll().Forget();

			yield break;
		}

		public override void DidPopEnter()
		{
			SelectButton().Forget();
		}

		public override IEnumerator WillPushEnter()
		{
			Scroll().Forget();

			yield break;
		}

		public override void DidPushEnter()
		{
			SelectButton().Forget();
		}

		public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
		{
			IReadOnlyList<IUIButtonSetter> buttons = verticalScrollView.CreateButtons(titleMenuButtonPrefab.Button, buttonCount);
			this.buttons.Clear();

			for (int i = 0; i < buttons.Count; ++i)
			{
				// Copies the loop index so each closure keeps its own button position rather than
				// the shared loop variable.
				int j = i;
				GameObject titleMenuButtonGameObject = buttons[j].GameObject;
				TitleMenuButton titleMenuButton = titleMenuButtonGameObject.GetComponent<TitleMenuButton>();
				this.buttons.Add(titleMenuButtonGameObject.GetComponent<ITitleMenuButtonSetter>());
				// Every button watches the selected index and lights itself only when that index
				// equals its own; AddTo ties the subscription to the button's GameObject so it
				// ends when the button is destroyed.
				verticalScrollView.SelectButtonIndex.Subscribe((selectIndex) =>
				{
					titleMenuButton.SetSelectionImageEnable(j == selectIndex);
					titleMenuButton.SetColor(j == selectIndex);
				}).AddTo(titleMenuButtonGameObject);
			}

			return buttons;
		}

		public void DestroyCursor()
		{
			// Unity's null check also catches a cursor that was already destroyed.
			if (descriptionTextCursor == null)
			{
				return;
			}

			Destroy(descriptionTextCursor.gameObject);
		}

		public void SetEnableAllButton(bool isEnable)
		{
			// Acts on the buttons from the latest CreateButtons call.
			foreach (ITitleMenuButtonSetter titleMenuButton in buttons)
			{
				titleMenuButton.SetEnableButton(isEnable);
			}
		}

		private async UniTask SelectButton()
		{
			// Polls on the FixedUpdate timing until buttons exist, so the selection does not run
			// against an empty list.
			await UniTask.WaitWhile(
				() => verticalScrollView.Buttons.Count == 0,
				PlayerLoopTiming.FixedUpdate,
				default
			);
			verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
		}

		private async UniTask Scroll()
		{
			await UniTask.WaitWhile(
				() => verticalScrollView.Buttons.Count == 0,
				PlayerLoopTiming.FixedUpdate,
				default
			);
			verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value, false);
		}

		private void Awake()
		{
			verticalScrollView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			verticalScrollView.RemoveLifecycleEvent(this);
		}
	}
}
