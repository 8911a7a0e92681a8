/*
 * Shows a license text page inside the option page container and lets the player scroll it with
 * the left stick or leave it with cancel. Initialize looks up the main and option page containers
 * once, starts an asynchronous load of the text asset, and wires up the cancel and scroll streams,
 * all of which end when this component is destroyed. The left stick is read every frame into a
 * local vector that both scroll subscriptions share, and the physics-rate update applies that
 * vector to the scroll position. Input counts only while neither container is in a transition and
 * this object is active.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using Gardador.SBW.Sound;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using Zenject;

namespace Gardador.SBW
{
  public class LicenseOptionMenuPresenter : BasePagePresenter
  {
    [SerializeField] private LicenseOptionMenuPageView pageView;
    [SerializeField] private AssetReference licenseText;
    [SerializeField] private float scrollSpeed = 0.005f;

    [Inject] private IOptionModel optionModel;

    private readonly AddressableAssetLoader assetLoader = new();


    public override void DidPushEnter()
    {
      SetPlayableNearlyEndTime();
      // Clears the event system's current selection when this page is entered.
      optionModel.MultiplayerEventSystem.SetSelectedGameObject(null);
    }

    public override IEnumerator Initialize()
    {
      var mainPageContainer = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(optionModel.MainPageContainerKey);
      var optionPageContainer =
          UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(optionModel.OptionKeyData.OptionPageContainerKey);

      // ライセンスを読み込んで表示
      UniTask.Action(async cancellationToken =>
      {
        var licenseTextAsset = await assetLoader.LoadAsync<TextAsset>(licenseText.RuntimeKey.ToString());
        // The page may be destroyed while the asset is still loading, and the destroy token stops
        // the text from being applied to a destroyed view.
        if (cancellationToken.IsCancellationRequested)
        {
          return;
        }
        pageView.SetLicenseText(licenseTextAsset.text);
      }, this.GetCancellationTokenOnDestroy()).Invoke();

      // 戻る
      optionModel.OnCancel.
          TakeUntilDestroy(this).
          Where(_ => IsEnableInput()).
          Subscribe(_ =>
      {
        SE.CancelA();
        optionPageContainer.Pop(true);
      });

      // スクロール
      Vector2 inputValue = Vector2.zero;
      // Each frame the left stick is read and, while input is allowed, stored in inputValue for
      // the fixed-update scroll below.
      this.UpdateAsObservable().
          TakeUntilDestroy(this).
          Select(value => optionModel.UIActions.LeftStick.ReadValue<Vector2>()).
          Where(_ => IsEnableInput()).
          Subscribe(value => inputValue = value);
      this.FixedUpdateAsObservable().
          TakeUntilDestroy(this).
          Where(_ => inputValue != Vector2.zero).
          Subscribe(_ =>
          {
            var value = pageView.ScrollRect.verticalNormalizedPosition;
            // The stick's y value is scaled by scrollSpeed and clamped to 0..1. For example, at
            // position 0.5 with the stick fully up (y = 1) and the default speed of 0.005, each
            // fixed step moves the position to 0.505, and it stops at 1, the top.
            value = Mathf.Clamp01(value + (inputValue.y * scrollSpeed));
            pageView.ScrollRect.verticalNormalizedPosition = value;
          });

      yield break;
      // The local function captures both containers found above, so every input check uses the
      // same container instances.
      bool IsEnableInput()
      {
        return !mainPageContainer.IsInTransition &&
               !optionPageContainer.IsInTransition &&
               gameObject.activeInHierarchy;
      }
    }

    private void Awake()
    {
      // Registers this presenter for the view's page lifecycle callbacks, such as Initialize and
      // DidPushEnter; OnDestroy removes it again.
      pageView.AddLifecycleEvent(this);
    }

    private void OnDestroy()
    {
      assetLoader.Clear();
      pageView.RemoveLifecycleEvent(this);
    }
  }
}
