// Working replacement for Unity's coroutines and yield instructions, resumed by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get
            {
                return null;
            }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < waitUntil)
                {
                    return true;
                }
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get
            {
                return !predicate();
            }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get
            {
                return predicate();
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Coroutine,
            Operation
        }

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Routine;
        internal Wait WaitingFor;
        float resumeTime;
        Coroutine awaited;
        AsyncOperation operation;
        List<Coroutine> waiters;
        int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal bool IsDone { get; private set; }

        internal void Stop()
        {
            if (!IsDone)
            {
                IsDone = true;
                stack.Clear();
                owner.Coroutines.Remove(this);
            }
        }

        // A coroutine that runs to its end resumes at once the coroutines that yielded it.
        void Finish()
        {
            Stop();
            List<Coroutine> resumed = waiters;
            waiters = null;
            foreach (Coroutine waiter in resumed ?? new List<Coroutine>())
            {
                if (!waiter.IsDone && waiter.WaitingFor == Wait.Coroutine && waiter.awaited == this)
                {
                    waiter.Step();
                }
            }
        }

        internal bool Ready(Wait stage)
        {
            if (IsDone || lastStepFrame == Time.frameCount && stage != Wait.EndOfFrame && stage != Wait.FixedUpdate)
            {
                return false;
            }
            switch (WaitingFor)
            {
                case Wait.NextFrame:
                    return stage == Wait.NextFrame;
                case Wait.Seconds:
                    return stage == Wait.NextFrame && Time.time >= resumeTime;
                case Wait.Coroutine:
                    return stage == Wait.NextFrame && awaited.IsDone;
                case Wait.Operation:
                    return stage == Wait.NextFrame && operation.isDone;
                default:
                    return stage == WaitingFor;
            }
        }

        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            while (stack.Count > 0 && !IsDone)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception, owner);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds waitForSeconds:
                        WaitingFor = Wait.Seconds;
                        resumeTime = Time.time + waitForSeconds.Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        WaitingFor = Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        WaitingFor = Wait.EndOfFrame;
                        return;
                    case Coroutine coroutine:
                        WaitingFor = Wait.Coroutine;
                        awaited = coroutine;
                        if (!coroutine.IsDone)
                        {
                            (coroutine.waiters ??= new List<Coroutine>()).Add(this);
                        }
                        return;
                    case AsyncOperation asyncOperation:
                        WaitingFor = Wait.Operation;
                        operation = asyncOperation;
                        return;
                    default:
                        WaitingFor = Wait.NextFrame;
                        return;
                }
            }
            if (!IsDone)
            {
                Finish();
            }
        }
    }
}
