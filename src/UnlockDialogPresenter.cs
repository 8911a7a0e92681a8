/*
 * Yes/no dialog presenter that also writes its model's price into the unlock view in Start.
 */
#nullable enable
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Foundation;

namespace Gardador.SBW
{
    public class UnlockDialogPresenter : YesNoDialogPresenter
    {
        [SerializeField]
        private UnlockDialogModalView unlockDialogModalView = default!;

        private void Awake()
        {
            unlockDialogModalView.AddLifecycleEvent(this);
        }

        private void Start()
        {
            // Model must implement IUnlockDialogModel by Start; otherwise the cast gives null and
            // the next line throws.
            var unlockDialogModel = Model as IUnlockDialogModel;
            unlockDialogModalView.SetPriceText(unlockDialogModel!.Price);
        }

        private void OnDestroy()
        {
            unlockDialogModalView.RemoveLifecycleEvent(this);
        }
    }
}
