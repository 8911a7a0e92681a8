using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Each test starts on a fresh engine loop, with persistentDataPath in a folder of its own.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "sbw-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            EngineLoop.Reset();
        }

        protected static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.Frame();
            }
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            // A save may still be writing on a worker thread; its folder goes once it is done.
            for (var tries = 1; ; tries++)
            {
                try
                {
                    Directory.Delete(DataPath, true);
                    return;
                }
                catch (IOException) when (tries < 20)
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }
    }
}
