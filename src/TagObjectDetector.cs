/*
 * Reports, for each tag, whether a collider with that tag stayed inside this object's trigger
 * during the last physics step. Callers register tags with AddDetection and observe
 * IsOnStayTrigger. OnTriggerStay marks the matching entry, and a loop running once per fixed
 * update copies that mark into the reactive property, then clears it.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class TagObjectDetector : MonoBehaviour
    {
        public interface IDetection
        {
            IReadOnlyReactiveProperty<bool> IsOnStayTrigger { get; }
        }

        public class Detection : IDetection
        {
            readonly ReactiveProperty<bool> isOnStayTrigger = new(false);
            public string Tag { get; set; }
            public bool IsTriggeredThisFrame { get; set; }

            public IReadOnlyReactiveProperty<bool> IsOnStayTrigger => isOnStayTrigger;

            public void SetIsOnStayTrigger(bool value)
            {
                // Forced notification makes subscribers receive a value after every physics step,
                // even when it has not changed.
                isOnStayTrigger.SetValueAndForceNotify(value);
            }
        }

        readonly Dictionary<string, Detection> dictionary = new();

        public IDetection AddDetection(string tag)
        {
            // Adding the same tag again returns the existing entry, so every caller observes one
            // shared property.
            if (!dictionary.TryGetValue(tag, out var result))
            {
                result = new Detection { Tag = tag };
                dictionary.Add(tag, result);
            }

            return result;
        }

        void Start()
        {
            DetectionLoop().Forget();
        }

        async UniTask DetectionLoop()
        {
            var token = this.GetCancellationTokenOnDestroy();
            while (true)
            {
                // The token cancels when this object is destroyed, which ends the loop.
                if (token.IsCancellationRequested) break;

                await UniTask.WaitForFixedUpdate(token);

                foreach (var detection in dictionary)
                {
                    var d = detection.Value;
                    d.SetIsOnStayTrigger(d.IsTriggeredThisFrame);
                    // Clearing the mark means the property turns false on the first step in which
                    // no matching collider stays.
                    d.IsTriggeredThisFrame = false;
                }
            }
        }

        void OnTriggerStay(Collider other)
        {
            foreach (var detection in dictionary)
            {
                // Colliders whose tag was never added are ignored.
                if (other.gameObject.CompareTag(detection.Key))
                {
                    detection.Value.IsTriggeredThisFrame = true;
                    break;
                }
            }
        }
    }
}
