// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// The host's player loop (Host) and the engine's static services: Time, Input, Debug, Application, Screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Host-only API: runs frames of the player loop and sends application messages.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static bool inFixedStep;
        private static float fixedAccumulator;

        /// <summary>Destroys every object and clears time, input, registered resources and physics state.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            fixedAccumulator = 0;
            inFixedStep = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Physics.Reset();
        }

        /// <summary>Runs one frame: fixed steps with physics, Starts, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.BeginFrame(dt);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // Every whole fixedDeltaTime in the accumulated frame time gets its own step, with no
            // cap. Frame(1f) at the default 0.02 runs 50 FixedUpdate and physics steps, whereas
            // Unity limits one frame's time to Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                finally { inFixedStep = false; }
            }
            RunStarts();
            Broadcast("Update");
            foreach (var co in coroutines.ToArray())
                if (co.Ready && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy) co.Step();
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            foreach (var entry in destroyQueue.ToArray())
                if (entry.time <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (entry.obj) DestroyNow(entry.obj);
                }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        /// <summary>Runs frames of dt until the given seconds have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < frames; i++) Frame(dt);
        }

        public static void Focus(bool hasFocus) => SendToActive("OnApplicationFocus", hasFocus);
        public static void Pause(bool paused) => SendToActive("OnApplicationPause", paused);
        public static void Quit() => SendToActive("OnApplicationQuit", null);

        private static void SendToActive(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, arg);
        }

        private static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                var mb = pendingStart[i];
                if (mb.destroyed) { pendingStart.RemoveAt(i--); continue; }
                if (!mb.isActiveAndEnabled) continue;
                pendingStart.RemoveAt(i--);
                mb.started = true;
                Messages.Call(mb, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                var mb = behaviours[i];
                if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, message);
            }
        }

        // Runs Awake/OnEnable through a hierarchy that became active.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) mb.Activate();
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        // Sends OnDisable and stops coroutines through a hierarchy that became inactive.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) mb.Deactivate();
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var parent = go.transform.parent;
                    DestroyTree(go, go.activeInHierarchy);
                    parent?.children.Remove(go.transform);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead: " + t.name);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) { mb.Deactivate(); if (mb.awoken) Messages.Call(mb, "OnDestroy"); }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    Messages.Call(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go, bool active)
        {
            if (active)
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) mb.Deactivate();
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) Messages.Call(mb, "OnDestroy"); }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }

    public static class Time
    {
        private static float frameDelta;

        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time => Host.inFixedStep ? fixedTime : frameTime;
        /// <summary>
        /// There is no timeScale here, so unscaledTime and the frame value of Time.time both grow
        /// by each frame's dt and stay equal. In Unity, a timeScale other than 1 makes them differ.
        /// </summary>
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        private static float frameTime;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            frameDelta = dt;
            frameTime += frameDelta;
        }

        internal static void Reset()
        {
            frameDelta = unscaledTime = fixedTime = frameTime = 0;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input state set by the host (SetMouseButton, SetMousePosition, SetTouches).</summary>
    public static class Input
    {
        private static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        private static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];

        /// <summary>Host: presses or releases a mouse button; Down/Up hold for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            if (pressed) down[button] = true; else up[button] = true;
        }

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Host: the touches seen from now on (they stay until set again).</summary>
        public static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(held);
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Writes to the console; warnings and errors are prefixed.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>
        /// Always false, unlike Unity, which gives true when running in the editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>Unity's application id; here the name of the program's entry assembly.</summary>
        public static string identifier => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "";

        /// <summary>Env UNITY_PERSISTENT_DATA_PATH, else &lt;current dir&gt;/PersistentData (read on every access).</summary>
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : env;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Russian is told apart, and every other UI culture gives English, whereas
                // Unity reports the device's own language.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>
        /// OpenURL and Quit only print a line. Unity opens the URL and ends the player, while here
        /// the program runs on and no OnApplicationQuit is sent.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Application.OpenURL: " + url);
        public static void Quit() => Console.Out.WriteLine("Application.Quit");
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints a line, whereas Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() => Console.Out.WriteLine("Handheld.Vibrate");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait size, unlike Unity, which reports the real window or
        /// display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Values as in Unity, so saved numbers keep their meaning.
    public enum SystemLanguage
    {
        English = 10, Russian = 30
    }
}
