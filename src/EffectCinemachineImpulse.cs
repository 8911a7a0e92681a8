/*
 * MonoBehaviour that fires the assigned Cinemachine impulse source once, in Start.
 */
using UnityEngine;
using Cinemachine;
using Zenject;

namespace Gardador.SBW
{
    public class EffectCinemachineImpulse : MonoBehaviour
    {
        [SerializeField]
        private CinemachineImpulseSource source;

        private void Start()
        {
            source.GenerateImpulse();
        }
    }
}
