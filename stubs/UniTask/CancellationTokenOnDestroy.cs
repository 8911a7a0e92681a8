// Working replacement for UniTask's GetCancellationTokenOnDestroy: a hidden component cancels its token in OnDestroy.
using System.Threading;
using Cysharp.Threading.Tasks.Triggers;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskCancellationExtensions
    {
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            return component == null ? new CancellationToken(true) : component.gameObject.GetCancellationTokenOnDestroy();
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                return new CancellationToken(true);
            }
            var trigger = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            }
            return trigger.CancellationToken;
        }
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        readonly CancellationTokenSource source = new CancellationTokenSource();
        bool awoken;
        bool watching;

        // The engine sends OnDestroy only to awoken behaviours, so one added to an inactive object watches for its destruction.
        public CancellationToken CancellationToken
        {
            get
            {
                if (!awoken && !watching)
                {
                    watching = true;
                    EngineLoop.Schedule(LoopStage.Update, () =>
                    {
                        if (awoken)
                        {
                            return false;
                        }
                        if (this == null)
                        {
                            source.Cancel();
                            return false;
                        }
                        return true;
                    });
                }
                return source.Token;
            }
        }

        void Awake()
        {
            awoken = true;
        }

        void OnDestroy()
        {
            // Only cancels the source; UniTask's trigger also disposes it in OnDestroy.
            source.Cancel();
        }
    }
}
