/*
 * Presenter for the controller option page. Initialize loads the saved layout type, hands the
 * override settings to the content builder and wires three streams: cancel saves and pops the
 * option container, a horizontal left-stick push cycles the layout type, and each type change
 * rebuilds the labels. Input is ignored while the main or option container is in transition or the
 * object is inactive.
 */
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class ControllerOptionMenuPresenter : BasePagePresenter
    {
        [SerializeField] private ControllerOptionMenuPageView pageView;
        [SerializeField] private PlayerInputActionOverrideSettings settings;

        [Inject] private IControllerOptionMenuModelSetter model;
        [Inject] private ISaveLoadEventSetter saveLoadEventSetter;

        public override void DidPushEnter()
        {
            // Clears the selected object on the shared event system once the page has been pushed.
            model.OptionModel.MultiplayerEventSystem.SetSelectedGameObject(null);
        }

        public override IEnumerator Initialize()
        {
            var mainPageContainer = PageContainer.Find(model.OptionModel.MainPageContainerKey);
            var optionPageContainer = PageContainer.Find(model.OptionModel.OptionKeyData.OptionPageContainerKey);

            bool IsEnable()
            {
                return !mainPageContainer.IsInTransition &&
                    !optionPageContainer.IsInTransition &&
                    gameObject.activeInHierarchy;
            }

            model.Initialize();
            // Must precede the OptionType subscription below, because a ReactiveProperty emits its
            // current value on subscribe and that triggers a Build immediately.
            model.ContentBuilder.Initialize(settings);

            model.OptionModel.OnCancel
                .TakeUntilDestroy(this)
                .Where(_ => IsEnable())
                .Subscribe(_ =>
                {
                    SE.CancelA();
                    saveLoadEventSetter.Save(false);
                    optionPageContainer.Pop(true);
                });

            model.OptionModel.UIActions.LeftStick
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Select(value => value.ReadValue<Vector2>())
                .Where(axis => Mathf.Abs(axis.x) > 0.0f)
                .Where(axis => IsEnable())
                .Subscribe(axis =>
                {
                    SE.CursorB();
                    SetControllerOptionType(axis.x);
                });

            model.OptionType
                .TakeUntilDestroy(this)
                .Subscribe(type =>
                {
                    pageView.SetContent(model.ContentBuilder.Build(type));
                });

            pageView.SetControllerImage();

            yield break;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.ClearControllerImage();
            pageView.RemoveLifecycleEvent(this);
        }

        private void SetControllerOptionType(float x)
        {
            // Only the sign of x matters; zero never arrives because the stream filters it out.
            int next = x > 0.0f ? 1 : -1;
            // Mathf.Repeat wraps the sum into [0, 2): type 1 plus 1 gives 2, which wraps to 0, and
            // type 0 minus 1 gives -1, which wraps to 1, so only the first two enum values are
            // reached.
            var index = Mathf.Repeat((int)model.OptionType.Value + next, 2);
            model.SetOptionType((ControllerOptionType)index);
        }
    }
}
