/*
 * Shows a key guide beside this object while the linked hidden treasure has been interacted with
 * but not yet discovered, and hides it otherwise, checking that condition every frame.
 */
using UnityEngine;
using UniRx;
using Zenject;
namespace Gardador.SBW
{
    public class HiddenTreasureKeyGuide : MonoBehaviour
    {
        private static readonly string KeyGuideEntry = "Ingame_HiddenTreasureKeyGuide";
        [SerializeField] private HiddenTreasure hiddenTreasure;

        [Inject] private IKeyGuideView keyGuideView;
        public bool IsFocused => !hiddenTreasure.IsDiscovered && hiddenTreasure.IsInteracted;

        private void Start()
        {
            // Show or Hide is called only when the focus value flips, not every frame.
            this.ObserveEveryValueChanged(_ => IsFocused)
            .TakeUntilDestroy(this)
            .DistinctUntilChanged()
            .Subscribe(_ =>
            {
                // Hide receives the same transform that Show used.
                if (IsFocused) keyGuideView.Show(transform, KeyGuideEntry, hiddenTreasure.TryGetPlayerInput());
                else keyGuideView.Hide(transform);
            });
        }
    }
}
