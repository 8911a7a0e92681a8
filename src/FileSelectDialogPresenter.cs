/*
 * A yes/no dialog presenter that also registers for the lifecycle events of its file-select view
 * from Awake until OnDestroy.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class FileSelectDialogPresenter : YesNoDialogPresenter
    {
        [SerializeField]
        private FileSelectDialogModalView fileSelectModalView;

        private void Awake()
        {
            fileSelectModalView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            fileSelectModalView.RemoveLifecycleEvent(this);
        }
    }
}
