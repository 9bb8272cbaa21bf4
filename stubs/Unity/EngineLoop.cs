// Stand-in for Unity's player loop, plus its input and display: EngineLoop runs frames (posted
// work, scene loads, Start, FixedUpdate, Update, coroutines, tweens, end-of-frame Destroy, then
// game time moves on by 1/Application.targetFrameRate), either paced in real time (Run) or at
// once (Step, for tests). Click, Type and Show are how a person or a test uses the UI: they find
// objects by their path from the scene root, e.g. "_UIRoot/UIVerifyPhone(Clone)/BtnNext".
// Also Time, Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class LoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        static LoopContext context = new LoopContext();
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static bool inFrame;
        internal static double time;

        public static SynchronizationContext Context => context;
        public static int FrameCount { get; private set; }

        /// <summary>Thread-safe; the work runs on the loop's thread at the start of the next frame.</summary>
        public static void Post(Action work) => context.Post(_ => work(), null);

        static float FrameSeconds => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        /// <summary>Runs frames now on the calling thread, without sleeping.</summary>
        public static void Step(int frames = 1) => OnLoop(() =>
        {
            for (int i = 0; i < frames; i++)
                Frame();
        });

        /// <summary>Runs frames paced at 1/Application.targetFrameRate s until keepRunning() is false.</summary>
        public static void Run(Func<bool> keepRunning) => OnLoop(() =>
        {
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (keepRunning())
            {
                Frame();
                next += FrameSeconds;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                else if (wait < -FrameSeconds)
                    next = clock.Elapsed.TotalSeconds;   // far behind: don't rush to catch up
            }
        });

        /// <summary>For tests: destroys every scene object at once, drops queued work, coroutines and
        /// tweens, and starts again at frame 0, time 0, with a new Context.</summary>
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
                MarkDestroyed(root.gameObject);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            DG.Tweening.DOTween.Clear();
            context = new LoopContext();
            time = 0;
            FrameCount = 0;
        }

        static void OnLoop(Action action)
        {
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        static void Frame()
        {
            inFrame = true;
            Time.deltaTime = FrameSeconds;
            LoopContext current = context;
            for (int n = current.queue.Count; n > 0 && current.queue.TryDequeue(out var work); n--)
                Safely(() => work.Item1(work.Item2));

            foreach (AsyncOperation op in sceneLoads.ToArray())
                if (op.Advance())
                    sceneLoads.Remove(op);

            var behaviours = new List<MonoBehaviour>();
            foreach (var (go, _, _) in ActiveObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        behaviours.Add(mb);
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    mb.Send(MonoBehaviour.Start);
                }
            foreach (int message in new[] { MonoBehaviour.FixedUpdate, MonoBehaviour.Update })
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                        mb.Send(message);

            StopInactiveCoroutines();
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready())
                    c.Advance();
            coroutines.RemoveAll(c => c.done);

            DG.Tweening.DOTween.Tick(Time.deltaTime);

            for (int i = 0; i < destroyQueue.Count; i++)
                DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();

            time += Time.deltaTime;
            FrameCount++;
            inFrame = false;
        }

        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null)
                destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj is Transform)
                return;   // a Transform goes only with its GameObject
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                (t.parent != null ? t.parent.children : roots).Remove(t);
                MarkDestroyed(go);
                return;
            }
            if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        /// <summary>Scene objects active in hierarchy, in hierarchy order, with their paths and depths.</summary>
        internal static List<(GameObject, string, int)> ActiveObjects()
        {
            var list = new List<(GameObject, string, int)>();
            void Walk(List<Transform> level, string prefix, int depth)
            {
                foreach (Transform t in level.ToArray())
                    if (t.gameObject.activeSelf)
                    {
                        string path = prefix + t.gameObject.name;
                        list.Add((t.gameObject, path, depth));
                        Walk(t.children, path + "/", depth + 1);
                    }
            }
            Walk(roots, string.Empty, 0);
            return list;
        }

        internal static bool PathMatches(string path, string nameOrPath) =>
            path == nameOrPath || path.EndsWith("/" + nameOrPath, StringComparison.Ordinal);

        static T LastActive<T>(string nameOrPath) where T : Behaviour
        {
            T found = null;
            foreach (var (go, path, _) in ActiveObjects())
            {
                T c = go.GetComponent<T>();
                if (c != null && c.enabled && PathMatches(path, nameOrPath))
                    found = c;
            }
            return found;
        }

        /// <summary>Clicks the active, enabled Button whose path ends with nameOrPath (the last one in
        /// hierarchy order); false if there is none.</summary>
        public static bool Click(string nameOrPath)
        {
            Button button = LastActive<Button>(nameOrPath);
            if (button == null)
                return false;
            OnLoop(() => Safely(button.onClick.Invoke));
            return true;
        }

        /// <summary>Sets the text of the active InputField whose path ends with nameOrPath (raising
        /// onValueChanged if it changed), then raises onEndEdit; false if there is none.</summary>
        public static bool Type(string nameOrPath, string text)
        {
            InputField field = LastActive<InputField>(nameOrPath);
            if (field == null)
                return false;
            OnLoop(() =>
            {
                Safely(() => field.text = text);
                Safely(() => field.onEndEdit.Invoke(field.text));
            });
            return true;
        }

        /// <summary>The active objects under _UIRoot, one a line, indented two spaces per depth, with
        /// their Button, Text and InputField.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                foreach (Transform child in t.children)
                {
                    GameObject go = child.gameObject;
                    if (!go.activeSelf)
                        continue;
                    sb.Append(' ', 2 * depth).Append(go.name);
                    foreach (Component c in go.components)
                        if (c is Button b)
                            sb.Append(b.enabled ? " [Button]" : " [Button off]");
                        else if (c is Text text && text.enabled)
                            sb.Append(" \"").Append(OneLine(text.text)).Append('"');
                        else if (c is InputField f && f.enabled)
                            sb.Append(" [InputField \"").Append(OneLine(f.text)).Append("\"]");
                    sb.Append('\n');
                    Walk(child, depth + 1);
                }
            }
            GameObject root = GameObject.Find("_UIRoot");
            if (root != null)
                OnLoop(() => Walk(root.transform, 0));
            return sb.ToString();
        }

        static string OneLine(string s) => (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
                if (match(c))
                    c.done = true;
        }

        internal static void StopInactiveCoroutines() =>
            StopCoroutines(c => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);

        /// <summary>The first frame a yield may resume in: the next one.</summary>
        internal static int NextFrame => inFrame ? FrameCount + 1 : FrameCount;
    }

    public static class Time
    {
        /// <summary>Game time at the start of this frame, in seconds.</summary>
        public static float time => (float)EngineLoop.time;
        public static float deltaTime { get; internal set; } = 1f / 60;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: resumes on a later frame after null or a number, after the game
    /// time of a WaitForSeconds, or once an AsyncOperation or another Coroutine is done.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        int resumeFrame;
        double wakeTime;

        internal bool Ready()
        {
            if (EngineLoop.FrameCount < resumeFrame || EngineLoop.time + 1e-6 < wakeTime)
                return false;
            object wait = routine.Current;
            return !(wait is AsyncOperation op && !op.isDone) && !(wait is Coroutine c && !c.done);
        }

        internal void Advance()
        {
            try
            {
                done |= !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
            resumeFrame = EngineLoop.NextFrame;
            wakeTime = !done && routine.Current is WaitForSeconds w ? EngineLoop.time + w.seconds : 0;
        }
    }
}
