/*
 * In debug builds only, spawns the prefab under this object and toggles it while both triggers of
 * the current gamepad are held.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public class GraphyController : MonoBehaviour
    {
        [SerializeField] private GameObject prefab;

        private void Start()
        {
            if (!UnityEngine.Debug.isDebugBuild)
            {
                return;
            }
            
            var graphy = GameObject.Instantiate(prefab, transform);

            this
                .UpdateAsObservable()
                .Select(_ => Gamepad.current)
                .Where(gamepad => gamepad != null && gamepad.enabled && gamepad.leftTrigger.isPressed && gamepad.rightTrigger.isPressed)
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .Subscribe(_ => graphy.SetActive(!graphy.activeSelf));
        }
    }
}
