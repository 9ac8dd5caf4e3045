// Stand-in for Unity's Application, Time, Debug and settings classes (UnityEngine is not available here).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class Application
    {
        static string persistent;

        // The folder that holds Resources/ (the program's output folder).
        public static string dataPath { get; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        // Host sets it; no trailing separator, as in Unity.
        public static string persistentDataPath
        {
            get => persistent ?? dataPath;
            set => persistent = value?.TrimEnd('/', '\\');
        }

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;

        // Tells the host (Engine.QuitRequested); the host decides when to end.
        public static void Quit() => Engine.RaiseQuit();
    }

    public static class Time
    {
        internal static double gameTime, levelTime;

        public static float deltaTime { get; internal set; }
        public static float time => (float)gameTime;
        public static float timeSinceLevelLoad => (float)levelTime;
    }

    // Log lines go to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
