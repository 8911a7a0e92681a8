/*
 * Keeps the EventSystem from being left with no selected object. It watches the current selection
 * until this component is destroyed, and when the selection becomes null it reselects the last
 * non-null object.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Gardador.SBW
{
    public class SelectableFocusRequired : MonoBehaviour
    {
        private GameObject previousSelection;

        private void Start()
        {
            EventSystem.current.ObserveEveryValueChanged(x => x.currentSelectedGameObject)
                .TakeUntilDestroy(this)
                .Subscribe(selected =>
                {
                    if (selected == null)
                    {
                        // Until a non-null selection has been seen, previousSelection is still
                        // null, so this call leaves nothing selected.
                        EventSystem.current.SetSelectedGameObject(previousSelection);
                        return;
                    }

                    previousSelection = selected;
                });
        }
    }
}
