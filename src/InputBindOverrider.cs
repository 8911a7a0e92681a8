/*
 * A component that holds an input action asset and several action references set in the inspector.
 * At Start it logs an error if the asset is missing, then keeps its GameObject alive across scene
 * loads.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public class InputBindOverrider : MonoBehaviour
    {
        [SerializeField] private InputActionAsset inputActionAsset;
        [SerializeField] private InputActionReference UISubmit;
        [SerializeField] private InputActionReference UICancel;
        [SerializeField] private InputActionReference StageSelectMapSubmit;
        [SerializeField] private InputActionReference GamingInteractGimmick;

        private void Start()
        {
            if (inputActionAsset == null)
            {
                Debug.LogError("inputActionAsset is null");
            }

            DontDestroyOnLoad(gameObject);
        }
    }
}
