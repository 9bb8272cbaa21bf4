// Test helpers: the game server stand-in as a process, and the game started the way example/ does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// stubs/GameServer run as its own process on a free loopback port.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        /// <summary>The certificate file that the server writes and the game's WebSocket trusts.</summary>
        private static readonly string CertFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".pem");

        /// <summary>
        /// The HTTP port; CdnUrl points at it.
        /// </summary>
        public readonly int Port;
        /// <summary>The game socket's port.</summary>
        public readonly int TlsPort;
        private readonly string configPath;
        /// <summary>
        /// Null until Start runs; Stop checks for that.
        /// </summary>
        private Process process;
        private readonly List<string> output = new List<string>();

        /// <summary>
        /// A port of 0 means a free one is picked; the constructor returns only once the server has
        /// said it is listening.
        /// </summary>
        public ServerProcess(string configPath = null, int port = 0, int tlsPort = 0)
        {
            this.configPath = configPath;
            Port = port != 0 ? port : FreePort();
            TlsPort = tlsPort != 0 ? tlsPort : FreePort();
            Start();
        }

        public string CdnUrl { get { return "http://127.0.0.1:" + Port + "/bwc"; } }

        /// <summary>
        /// Binding to port 0 lets the system choose a free port, which is read and then released,
        /// so another process could still take it before the server binds it.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Start()
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add(Port.ToString());
            if (configPath != null)
            {
                info.ArgumentList.Add(configPath);
            }
            // The server gets both ports and the certificate path through its environment.
            info.Environment["GAME_SERVER_TLS_PORT"] = TlsPort.ToString();
            info.Environment["GAME_SERVER_CERT"] = CertFile;
            // The same path is also set in this test process, so code running in the tests reads
            // the file the server writes.
            Environment.SetEnvironmentVariable("GAME_SERVER_CERT", CertFile);
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            process = Process.Start(info);
            ManualResetEventSlim ready = new ManualResetEventSlim();
            // Every stdout line is kept for CodeFor, and the first line containing "listening"
            // releases the wait below; if none comes within 30 seconds the test fails.
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null) return;
                // The handler runs on another thread while CodeFor reads the list, so both lock
                // it.
                lock (output) output.Add(e.Data);
                if (e.Data.Contains("listening")) ready.Set();
            };
            process.BeginOutputReadLine();
            Assert.True(ready.Wait(TimeSpan.FromSeconds(30)), "the game server did not start");
        }

        /// <summary>The latest code the server texted to this phone.</summary>
        public string CodeFor(string phone)
        {
            lock (output)
            {
                // Searching from the newest line backwards makes the latest code win when several
                // were sent; the code is four digits.
                for (int i = output.Count - 1; i >= 0; i--)
                {
                    Match m = Regex.Match(output[i], "code for " + phone + ": (\\d{4})");
                    if (m.Success) return m.Groups[1].Value;
                }
            }
            return null;
        }

        /// <summary>Freezes or thaws the server, as a network that stops answering would.</summary>
        public void Signal(string signal)
        {
            // Runs the system kill command with a signal name such as STOP or CONT against the
            // server process.
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        public void Stop()
        {
            // Does nothing when the server never started or has already exited, so Dispose after
            // Stop is harmless.
            if (process != null && !process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>A copy of the server's config with one field changed, or the given text.</summary>
        public static string Config(string version = null, string text = null)
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the build output folder until one holds Game.sln; TrimEnd is needed
            // because the base directory ends in a slash and GetDirectoryName would otherwise
            // return the same folder.
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            string config = File.ReadAllText(Path.Combine(dir, "stubs", "GameServer", "config.json"));
            if (version != null)
            {
                // Replaces every "Version" value, for example "Version": "1.0" becomes "Version":
                // "2.0".
                config = Regex.Replace(config, "\"Version\"\\s*:\\s*\"[^\"]*\"", "\"Version\": \"" + version + "\"");
            }
            string path = Path.GetTempFileName();
            // When text is given it is written as it is and version has no effect.
            File.WriteAllText(path, text ?? config);
            return path;
        }
    }

    /// <summary>
    /// A fresh game: every singleton cleared, the engine reset, a save folder of its own, the scene
    /// made as example/ makes it.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        /// <summary>
        /// Every log condition in arrival order, guarded by its own lock in OnLog and LogCount.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public readonly string SaveDir;

        public GameRun(string cdnUrl, string saveDir = null)
        {
            // Passing an earlier run's SaveDir lets a new game see the data that run saved.
            SaveDir = saveDir ?? Directory.CreateTempSubdirectory("game-tests").FullName;
            // Set before the scene is made, so everything the game saves lands in this folder.
            Application.persistentDataPath = SaveDir;
            // Subscribed before CreateScene so messages logged while the game starts are caught.
            Application.logMessageReceived += OnLog;
            AndroidJavaObject.Calls.Clear();
            // The CDN address must be set before the scene is created.
            AppConfig.Config.CDNUrl = cdnUrl;
            Example.CreateScene();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (Log) Log.Add(condition);
        }

        public int LogCount(string text)
        {
            lock (Log) return Log.FindAll(line => line.Contains(text)).Count;
        }

        /// <summary>Steps frames until the condition holds, giving the network time between frames.</summary>
        public void Until(Func<bool> condition, string what, double seconds = 20)
        {
            // A timeout fails the test with the current screen text appended; the short sleep
            // between frames lets network replies arrive.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + EngineLoop.Show());
                EngineLoop.Step();
                Thread.Sleep(4);
            }
        }

        public void UntilShows(string text, double seconds = 20)
        {
            Until(() => Shows(text), "\"" + text + "\" on screen", seconds);
        }

        public bool Shows(string text)
        {
            return EngineLoop.Show().Contains(text);
        }

        public void Click(string name)
        {
            // After the click one frame is stepped; the assertion fails with the screen text when
            // no active button has that name.
            Assert.True(EngineLoop.Click(name), "no active button " + name + "\n" + EngineLoop.Show());
            EngineLoop.Step();
        }

        public void Type(string name, string text)
        {
            Assert.True(EngineLoop.Type(name, text), "no active input field " + name + "\n" + EngineLoop.Show());
            EngineLoop.Step();
        }

        public string TextOf(string path)
        {
            // Throws a NullReferenceException when the path does not exist under _UIRoot.
            return GameObject.Find("_UIRoot").transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        public bool Active(string path)
        {
            Transform t = GameObject.Find("_UIRoot").transform.Find(path);
            // False both for a missing object and for one that is inactive or has an inactive
            // parent.
            return t != null && t.gameObject.activeInHierarchy;
        }

        public void Dispose()
        {
            // The network is closed before the singletons are cleared, while the manager instance
            // still exists.
            AppNet.Manager.NetWorkManager.getInstance().close();
            Application.logMessageReceived -= OnLog;
            ResetAll();
        }

        /// <summary>Clears the engine's scene and every singleton of the game.</summary>
        public static void ResetAll()
        {
            // The engine's scene is reset first, then every static field in the game assembly
            // whose type is its declaring type and whose name contains "instance" in any case is
            // set to null; a singleton stored under another name or type survives.
            EngineLoop.Reset();
            foreach (Type type in typeof(Appdelegete).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.FieldType == type && field.Name.ToLower().Contains("instance"))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }
    }
}
