/*
 * Page view for the option main menu. It keeps the buttons created in a vertical scroll view and
 * keeps their highlight, scroll position and selection in step with the scroll view's selected
 * index. CreateButtons has to run before Initialize, so that each stored button gets a
 * subscription that colors it when its index is selected. When the page is entered by push or pop,
 * it scrolls to the stored index before the transition and reselects that button afterwards, in
 * each case waiting until the scroll view has buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
  public class OptionMainMenuPageView : UnityScreenNavigator.Runtime.Core.Page.Page
  {
    public IScrollViewSetter ScrollView => verticalScrollView;
    public IDescriptionTextCursor DescriptionTextCursor => descriptionTextCursor;

    [SerializeField] private VerticalScrollView verticalScrollView;
    [SerializeField] private OptionButton optionButtonPrefab;
    [SerializeField] private DescriptionTextCursor descriptionTextCursor;

    private readonly List<IOptionButtonSetter> buttons = new();


    public override IEnumerator WillPopEnter()
    {
      // Buttons disabled when a sub-page was pushed over this page take input again.
      SetEnableAllButton(true);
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

    public override IEnumerator Initialize()
    {
      // フォーカスされたボタンの色と画像を変える
      for (var index = 0; index < buttons.Count; index++)
      {
        // Copies the loop index so that each subscription compares against its own button
        // position.
        int i = index;
        var button = buttons[i];
        verticalScrollView.SelectButtonIndex.TakeUntilDestroy(this).Subscribe(selectIndex =>
            {
              // Example: with three buttons and selectIndex 1, button 1 gets SetColor(true) and
              // buttons 0 and 2 get SetColor(false).
              button.SetColor(i == selectIndex);
            });
      }

      yield break;
    }

    public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
    {
      var createdButtons = verticalScrollView.CreateButtons(optionButtonPrefab.Button, buttonCount);
      foreach (var button in createdButtons)
      {
        // Keeps the option-button component of each created button so that Initialize and
        // SetEnableAllButton can reach it.
        buttons.Add(button.GameObject.GetComponent<IOptionButtonSetter>());
      }
      return createdButtons;
    }

    public void DestroyCursor()
    {
      // If the cursor is already gone, the null check makes a repeated call return without doing
      // anything.
      if (descriptionTextCursor == null)
      {
        return;
      }

      Destroy(descriptionTextCursor.gameObject);
    }

    public void SetEnableAllButton(bool isEnable)
    {
      foreach (var button in buttons)
      {
        button.SetEnableButton(isEnable);
      }
    }

    private async UniTask SelectButton()
    {
      // Polls each frame until the scroll view holds at least one button, so that the stored index
      // has something to select.
      await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
      verticalScrollView.SelectButton(verticalScrollView.SelectButtonIndex.Value);
    }

    private async UniTask Scroll()
    {
      await UniTask.WaitWhile(() => verticalScrollView.Buttons.Count == 0);
      verticalScrollView.Scroll(verticalScrollView.SelectButtonIndex.Value);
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
