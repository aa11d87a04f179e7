using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CalneDor.Core.Debug
{
    /// <summary>
    /// How much debug output (messages, intermediate pictures) the code writes. Several names
    /// stand for the same level; higher levels include the lower ones.
    /// </summary>
    public enum DebugLevel
    {
        None = 0,
        Off = None,

        Low = 1,
        On = Low,
        Basic = Low,
        Critical = Low,

        Medium = 2,
        Level2 = Medium,
        Detailed = Medium,
        Extended = Medium,
        Debug = Medium,
        IntermediateData = Medium,
        GeometricData = Medium,
        PicturesAndInfo = Medium,

        High = 3,
        Level3 = High,
        VeryDetailed = High,
        Verbose = High,
        Full = High,
        DirectWrite = High,
        Max = High
    }

    /// <summary>
    /// Debug settings and helpers: the debug level per class, the folder for debug pictures and
    /// named stopwatches.
    /// </summary>
    public static class DebugUtils
    {
        /// <summary>Environment variable that sets the level of every class (a level name or number).</summary>
        public const string LevelVariable = "CALNEDOR_DEBUG_LEVEL";

        /// <summary>Environment variable that sets the folder for debug output.</summary>
        public const string PathVariable = "CALNEDOR_DEBUG_PATH";

        private static readonly Dictionary<string, Stopwatch> Timers = new Dictionary<string, Stopwatch>();
        private static readonly DebugLevel Level;
        private static int suspendCount;

        static DebugUtils()
        {
            DebugLevel level;
            string text = Environment.GetEnvironmentVariable(LevelVariable);
            Level = !string.IsNullOrEmpty(text) && Enum.TryParse(text, true, out level) ? level : DebugLevel.None;

            string path = Environment.GetEnvironmentVariable(PathVariable);
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CalneDorDebug");
            Path = path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? path
                : path + System.IO.Path.DirectorySeparatorChar;
            ImageScaling = 1.0;
        }

        /// <summary>The folder for debug output, ending with a separator.</summary>
        public static string Path { get; private set; }

        /// <summary>The scale of debug pictures relative to the processed pictures.</summary>
        public static double ImageScaling { get; private set; }

        /// <summary>The debug level of the given class (None while debug output is suspended).</summary>
        public static DebugLevel GetLevel(Type type = null)
        {
            return suspendCount > 0 ? DebugLevel.None : Level;
        }

        /// <summary>The debug level of the given object's class.</summary>
        public static DebugLevel GetLevel(object instance)
        {
            return GetLevel(instance != null ? instance.GetType() : null);
        }

        /// <summary>Turns debug output off until <see cref="ResumeDebug"/>; calls nest.</summary>
        public static void SuspendDebug()
        {
            System.Threading.Interlocked.Increment(ref suspendCount);
        }

        public static void ResumeDebug()
        {
            if (System.Threading.Interlocked.Decrement(ref suspendCount) < 0)
                System.Threading.Interlocked.Exchange(ref suspendCount, 0);
        }

        /// <summary>Starts (or restarts) the stopwatch of the given name.</summary>
        public static void TimerStartNew(string name)
        {
            Checks.CheckString(name);
            lock (Timers) Timers[name] = Stopwatch.StartNew();
        }

        /// <summary>The time since the stopwatch of the given name was started.</summary>
        public static TimeSpan TimerGetTime(string name)
        {
            Checks.CheckString(name);
            lock (Timers)
            {
                Stopwatch stopwatch;
                if (!Timers.TryGetValue(name, out stopwatch))
                    throw new KeyNotFoundException(string.Format("There is no timer '{0}'.", name));
                return stopwatch.Elapsed;
            }
        }

        public static void TimerRemove(string name)
        {
            lock (Timers) Timers.Remove(name);
        }
    }
}
