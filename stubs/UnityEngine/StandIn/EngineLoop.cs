// Stand-in for the engine's player loop: runs frames on simulated time (lifecycle, coroutines, scheduled steps, destroys, posted work).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.StandIn
{
    public enum LoopStage
    {
        Initialization,
        EarlyUpdate,
        FixedUpdate,
        PreUpdate,
        Update,
        PreLateUpdate,
        PostLateUpdate,
        EndOfFrame
    }

    public static class EngineLoop
    {
        static readonly List<Func<bool>>[] steps = CreateStepLists();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly MainThreadContext context = new MainThreadContext();

        public static event Action Resetting;

        public static float FrameDeltaTime { get; set; } = 1f / 60f;

        public static int FrameCount
        {
            get
            {
                return Time.frame;
            }
        }

        static List<Func<bool>>[] CreateStepLists()
        {
            List<Func<bool>>[] lists = new List<Func<bool>>[8];
            for (int index = 0; index < lists.Length; index++)
            {
                lists[index] = new List<Func<bool>>();
            }
            return lists;
        }

        public static void Schedule(LoopStage stage, Func<bool> step)
        {
            lock (steps)
            {
                steps[(int)stage].Add(step);
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            destroyQueue.Add((target, Time.time + Math.Max(0f, delay)));
        }

        internal static void InstallContext()
        {
            context.MainThreadId = Environment.CurrentManagedThreadId;
            if (SynchronizationContext.Current != context)
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static void Frame()
        {
            InstallContext();
            Time.frame++;
            // Each frame advances by the fixed FrameDeltaTime, not by elapsed wall-clock time as
            // in Unity.
            Time.unscaledDeltaTimeValue = FrameDeltaTime;
            Time.unscaledTimeValue += FrameDeltaTime;
            Time.scaledDeltaTime = FrameDeltaTime * Time.timeScale;
            Time.scaledTime += Time.scaledDeltaTime;
            RunSteps(LoopStage.Initialization);
            RunSteps(LoopStage.EarlyUpdate);
            RunFixedSteps();
            RunSteps(LoopStage.PreUpdate);
            Lifecycle.RunPendingStarts();
            Lifecycle.Broadcast(messages => messages.Update);
            Lifecycle.ResumeCoroutines(Coroutine.Wait.NextFrame);
            RunSteps(LoopStage.Update);
            Lifecycle.Broadcast(messages => messages.LateUpdate);
            RunSteps(LoopStage.PreLateUpdate);
            RunSteps(LoopStage.PostLateUpdate);
            Imgui.Pass();
            Lifecycle.ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunSteps(LoopStage.EndOfFrame);
            RunDestroys();
            context.Drain();
        }

        static void RunFixedSteps()
        {
            if (Time.fixedDeltaTime <= 0f)
            {
                return;
            }
            bool startsDone = false;
            // Fixed steps catch up with scaled time without limit here, so a large FrameDeltaTime
            // runs many FixedUpdates in one frame; Unity caps this catch-up through
            // Time.maximumDeltaTime.
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.scaledTime)
            {
                if (!startsDone)
                {
                    Lifecycle.RunPendingStarts();
                    startsDone = true;
                }
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Lifecycle.Broadcast(messages => messages.FixedUpdate);
                    RunSteps(LoopStage.FixedUpdate);
                    Lifecycle.ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
        }

        static void RunSteps(LoopStage stage)
        {
            List<Func<bool>> list = steps[(int)stage];
            Func<bool>[] current;
            lock (steps)
            {
                if (list.Count == 0)
                {
                    return;
                }
                current = list.ToArray();
            }
            foreach (Func<bool> step in current)
            {
                bool keep;
                try
                {
                    keep = step();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    keep = false;
                }
                if (!keep)
                {
                    lock (steps)
                    {
                        list.Remove(step);
                    }
                }
            }
        }

        static void RunDestroys()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            (Object target, float time)[] due = destroyQueue.FindAll(entry => entry.time <= Time.time).ToArray();
            destroyQueue.RemoveAll(entry => entry.time <= Time.time);
            foreach ((Object target, float time) in due)
            {
                if (target)
                {
                    target.DestroyNow();
                }
            }
        }

        public static int Run(int maxFrames = int.MaxValue)
        {
            for (int frame = 0; frame < maxFrames && !Application.quitRequested; frame++)
            {
                Frame();
            }
            if (Application.quitRequested)
            {
                foreach (MonoBehaviour behaviour in Registry.OrderedBehaviours())
                {
                    if (!behaviour.isDestroyed)
                    {
                        Lifecycle.Call(behaviour.messages.OnApplicationQuit, behaviour);
                    }
                }
                // Only OnApplicationQuit runs on quitting here; Unity then also tears the scenes
                // down, sending OnDisable and OnDestroy.
                return Application.quitCode;
            }
            return 0;
        }

        public static void Reset()
        {
            lock (steps)
            {
                foreach (List<Func<bool>> list in steps)
                {
                    list.Clear();
                }
            }
            destroyQueue.Clear();
            context.Clear();
            Registry.Clear();
            Scenes.Reset();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Imgui.Reset();
            InstallContext();
            Resetting?.Invoke();
        }
    }
}
