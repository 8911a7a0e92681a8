/*
 * Shows a key guide beside this object while the linked hidden Tom has been interacted with but
 * not yet found, and hides it otherwise, checking that condition every frame.
 */
using UnityEngine;
using UniRx;
using Zenject;
namespace Gardador.SBW
{
    public class HiddenTomKeyGuide : MonoBehaviour
    {
        private static readonly string KeyGuideEntry = "Ingame_HiddenTomTalkKeyGuide";
        [SerializeField] private HiddenTom hiddenTom;

        [Inject] private IKeyGuideView keyGuideView;
        public bool IsFocused => !hiddenTom.IsFounded && hiddenTom.IsInteracted;

        private void Start()
        {
            // Show or Hide is called only when the focus value flips, not every frame.
            this.ObserveEveryValueChanged(_ => IsFocused)
            .TakeUntilDestroy(this)
            .DistinctUntilChanged()
            .Subscribe(_ =>
            {
                // Hide receives the same transform that Show used.
                if (IsFocused) keyGuideView.Show(transform, KeyGuideEntry, hiddenTom.TryGetPlayerInput());
                else keyGuideView.Hide(transform);
            });
        }
    }
}
