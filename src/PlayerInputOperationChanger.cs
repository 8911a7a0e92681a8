/*
 * Reapplies the controller operation settings whenever the system options report an operation-map
 * change, passing along the player index the event carries. Start also applies them once for
 * player index 0. If the lookup finds no controller option type for an index, nothing is applied.
 */
using Zenject;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerInputOperationChanger : MonoBehaviour
    {
        [SerializeField]
        private PlayerInputActionOverrideSettings settings;

        [Inject]
        private ISystemOptionSettings systemOptionSettings;

        private void Start()
        {
            systemOptionSettings.OnOperationMapChanged
                .TakeUntilDestroy(this)
                .Subscribe(playerIndex =>
                {
                    UpdateOperation(playerIndex);
                });

            // This runs after the subscription is made, so the initial settings are applied even
            // if no change event ever fires.
            UpdateOperation(0);
        }

        private void UpdateOperation(int playerIndex)
        {
            if (systemOptionSettings.TryGetControllerOptionType(playerIndex, out var operationType))
            {
                ApplyOperation(operationType, playerIndex);
            }
        }

        private void ApplyOperation(ControllerOptionType operationType, int playerIndex)
        {
        }

        private void OverrideCancelAndSubmitKey(InputActionMap actionMap)
        {
        }
    }
}
