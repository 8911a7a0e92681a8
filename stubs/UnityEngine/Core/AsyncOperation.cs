// Working replacement for Unity's AsyncOperation: finishes on a later frame of the engine loop and raises completed.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action finish;
        Action<AsyncOperation> completedHandlers;
        bool activationAllowed = true;
        int startFrame;

        public AsyncOperation() : this(null)
        {
        }

        internal AsyncOperation(Action finish)
        {
            this.finish = finish;
            startFrame = EngineLoop.FrameCount;
            EngineLoop.Schedule(LoopStage.EarlyUpdate, Advance);
        }

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get
            {
                return activationAllowed;
            }
            set
            {
                activationAllowed = value;
            }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                    return;
                }
                completedHandlers += value;
            }
            remove
            {
                completedHandlers -= value;
            }
        }

        /// <summary>
        /// Unlike Unity's steadily rising progress, progress here stays at 0, holds at 0.9 while
        /// activation is not allowed, and then jumps to 1. The work in finish runs at the first
        /// EarlyUpdate after the frame the operation was created in.
        /// </summary>
        bool Advance()
        {
            if (EngineLoop.FrameCount <= startFrame)
            {
                return true;
            }
            if (!activationAllowed)
            {
                progress = 0.9f;
                return true;
            }
            finish?.Invoke();
            progress = 1f;
            isDone = true;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
            return false;
        }
    }
}
