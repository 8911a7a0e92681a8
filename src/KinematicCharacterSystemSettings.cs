/*
 * Applies serialized settings to the kinematic character system when this component wakes.
 */
using KinematicCharacterController;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Inspectorからセットできないので別途用意
    /// </summary>
    public class KinematicCharacterSystemSettings : MonoBehaviour
    {
        [SerializeField] private KCCSettings settings;

        private void Awake()
        {
            // Makes sure the system exists before its settings are assigned.
            KinematicCharacterSystem.EnsureCreation();
            KinematicCharacterSystem.Settings = settings;
        }
    }
}
