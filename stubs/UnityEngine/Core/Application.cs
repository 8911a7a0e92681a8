// Working replacement for Unity's Application: data paths (real folders), Quit with a code for the engine loop, settings it holds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        Switch = 32,
        PS5 = 44
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        static readonly Dictionary<LogType, StackTraceLogType> stackTraceLogTypes = new Dictionary<LogType, StackTraceLogType>();
        internal static bool quitRequested;
        internal static int quitCode;

        /// <summary>
        /// Unlike Unity, which builds this path from the company and product names, this stub first
        /// reads the UNITY_PERSISTENT_DATA_PATH environment variable, then falls back to a folder
        /// under the user's home or the working directory, and creates that folder on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = string.IsNullOrEmpty(home) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent-data") : Path.Combine(home, ".local", "share", "gardador-sbw");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
        }

        /// <summary>
        /// This is always true, as in a player build; in Unity's editor it is false outside play
        /// mode.
        /// </summary>
        public static bool isPlaying
        {
            get
            {
                return true;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Unlike Unity, which gives the version set in the project's player settings, this returns
        /// the first three parts of the entry assembly's version, or of this library's assembly
        /// when there is no entry assembly.
        /// </summary>
        public static string version
        {
            get
            {
                return (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version.ToString(3);
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static StackTraceLogType GetStackTraceLogType(LogType logType)
        {
            return stackTraceLogTypes.TryGetValue(logType, out StackTraceLogType value) ? value : StackTraceLogType.ScriptOnly;
        }

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
        {
            stackTraceLogTypes[logType] = stackTraceType;
        }

        public static void Quit()
        {
            Quit(0);
        }

        /// <summary>
        /// Unlike Unity, this does not end the process itself: it records only the first call's
        /// exit code, logs it, and leaves stopping to the code that reads quitRequested; later
        /// calls are ignored.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (!quitRequested)
            {
                quitRequested = true;
                quitCode = exitCode;
                Debug.Log("[Engine] Application.Quit(" + exitCode + "): the loop stops after this frame");
            }
        }

        internal static void Reset()
        {
            quitRequested = false;
            quitCode = 0;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
            stackTraceLogTypes.Clear();
        }
    }
}
