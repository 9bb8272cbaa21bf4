// Stand-in for Unity's runtime services: Debug (prints to the console and raises
// Application.logMessageReceived), Application, Screen (a 1080x1920 phone), SystemInfo (real
// values where .NET has them), Camera, and AudioSource (silent: it "plays" for its clip's length
// of game time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type == LogType.Log ? string.Empty : type == LogType.Warning ? "WARNING: " : "ERROR: ";
            Console.WriteLine(prefix + text);
            try
            {
                Application.RaiseLog(text, type);
            }
            catch (Exception)
            {
                // A failing log handler must not break the code that logged.
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, LogType type) => logMessageReceived?.Invoke(condition, string.Empty, type);

        /// <summary>Frames per second of the loop; 0 or less means 60.</summary>
        public static int targetFrameRate { get; set; } = -1;

        private static string dataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game");

        /// <summary>Where PlayerPrefs keeps its file; settable here so a program or test can choose.
        /// The folder exists whenever the path is handed out, as Unity makes it before the game runs.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class SystemInfo
    {
        public static string processorType => RuntimeInformation.ProcessArchitecture + " (" + RuntimeInformation.OSDescription + ")";
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "none (text display)";
        public static int graphicsMemorySize => 0;
    }

    public class Camera : Behaviour
    {
        /// <summary>Enabled cameras on active scene objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (var (go, _, _) in EngineLoop.ActiveObjects())
                    foreach (Component c in go.components)
                        if (c is Camera camera && camera.enabled)
                            cameras.Add(camera);
                return cameras.ToArray();
            }
        }
    }

    public class AudioSource : Behaviour
    {
        float startTime;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        /// <summary>True from Play until the clip's length of game time has passed (forever when
        /// looping); false with no clip.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;
    }
}
