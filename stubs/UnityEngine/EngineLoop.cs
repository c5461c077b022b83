// Stand-in for the Unity engine's player loop (no Unity here): the host calls Frame() once a
// frame of 1/60 s. It runs pending Starts, the fixed steps with physics, Update, the FairyGUI
// timers and DOTween tweens, coroutines, OnGUI and the end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static float fixedAccumulator;

        /// <summary>Exceptions the scripts threw (logged and passed over, as the engine does).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitRequested { get; internal set; }

        internal static int changes;
        static int listedChanges = -1;
        static List<GameObject> objects;
        static List<MonoBehaviour> behaviours;
        static List<Collider> colliders;
        static List<Rigidbody> bodies;

        /// <summary>A tree entered or left the scene, or a component was added or removed.</summary>
        internal static void SceneChanged()
        {
            changes++;
        }

        /// <summary>The scene's objects in hierarchy order, listed anew after each change.</summary>
        internal static List<GameObject> SceneObjects()
        {
            if (listedChanges != changes)
            {
                listedChanges = changes;
                objects = roots.ToList().SelectMany(root => root.SelfAndDescendants()).ToList();
                var components = objects.SelectMany(go => go.components).ToList();
                behaviours = components.OfType<MonoBehaviour>().ToList();
                colliders = components.OfType<Collider>().ToList();
                bodies = components.OfType<Rigidbody>().ToList();
            }
            return objects;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            SceneObjects();
            return behaviours;
        }

        internal static List<Collider> Colliders()
        {
            SceneObjects();
            return colliders;
        }

        internal static List<Rigidbody> Bodies()
        {
            SceneObjects();
            return bodies;
        }

        static void Send(string message, bool startedOnly = true)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Runs && (behaviour.started || !startedOnly))
                {
                    behaviour.SendMessage(message);
                }
            }
        }

        static void RunStarts()
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Runs && behaviour.awoken && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.SendMessage("Start");
                }
            }
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // Fixed steps catch up with no limit, whereas Unity caps a frame's steps through
            // Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                // Time.time keeps the frame's value during these steps, whereas Unity reports
                // Time.fixedTime inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Physics.Sync();
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Physics.Sync();
            RunStarts();
            Send("Update");
            Guard(FairyGUI.Timers.inst.Tick);
            Guard(DG.Tweening.DOTween.Tick);
            // No LateUpdate is sent in this loop, unlike Unity's.
            foreach (var behaviour in Behaviours())
            {
                behaviour.StepCoroutines();
            }
            GUILayout.labels.Clear();
            // OnGUI is sent once a frame here, whereas Unity may call it several times a frame,
            // once for each GUI event.
            Send("OnGUI");
            foreach (var obj in pendingDestroy.ToList())
            {
                obj.DestroyNow();
            }
            pendingDestroy.Clear();
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        /// <summary>Empties the scene and the stand-ins' state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToList())
            {
                root.DestroyNow();
            }
            roots.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            fixedAccumulator = 0;
            QuitRequested = false;
            Time.timeScale = 1;
            Time.time = 0;
            Time.realtimeSinceStartup = 0;
            Time.deltaTime = 0;
            Time.unscaledDeltaTime = 0;
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.cache.Clear();
            GUILayout.labels.Clear();
            Gizmos.drawn.Clear();
            Physics.Reset();
            FairyGUI.Stage.Reset();
            DG.Tweening.DOTween.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed portrait size, whereas Unity returns the window's current size.
        /// </summary>
        public static int width
        {
            get { return 750; }
        }

        public static int height
        {
            get { return 1334; }
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // This is always Android, so platform checks take the Android path even on a desktop.
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// This draws nothing, whereas Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        H = 104,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>The host sets the touch and keys; a press or release shows on the next frame.</summary>
    public static class Input
    {
        static bool held;
        static bool down;
        static bool up;
        static bool pendingDown;
        static bool pendingUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// This is the same as GetKeyDown, so a key counts for its one frame only. In Unity, GetKey
        /// stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static float GetAxisRaw(string axisName)
        {
            // This is always 0, whereas Unity reads the named input axis.
            return 0;
        }

        public static void Press(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            pendingDown = true;
        }

        public static void Move(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
        }

        public static void Release()
        {
            pendingUp = true;
        }

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            held = (held || pendingDown) && !pendingUp;
            pendingDown = pendingUp = false;
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            held = down = up = pendingDown = pendingUp = false;
            keysDown.Clear();
            pendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
