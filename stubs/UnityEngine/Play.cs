// Stand-in for the Unity engine, not Unity's code: scenes, the play loop, time and input, with the
// host-side members that the example uses to load a scene, run frames and give input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> _objects = new List<GameObject>(); // in creation order

        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public GameObject[] GetRootGameObjects()
        {
            return _objects.Where(o => o.transform.parent is null).ToArray();
        }

        internal List<T> Components<T>() where T : Component
        {
            return _objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components).OfType<T>().ToList();
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static Scene _active;
        private static string _pendingLoad;

        /// <summary>
        /// The scene being built: GameObjects made now belong to it.
        /// </summary>
        internal static Scene LoadingScene { get; private set; }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        /// <summary>
        /// Rebuild the named scene at the end of the current frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            _pendingLoad = sceneName;
        }

        /// <summary>
        /// Host side: what builds the scene of that name, as a scene file would.
        /// </summary>
        public static void Register(string sceneName, Action build)
        {
            _builders[sceneName] = build;
        }

        /// <summary>
        /// Destroy the old scene, build the new one, then wake its active objects in creation order.
        /// </summary>
        internal static void LoadNow(string sceneName)
        {
            _pendingLoad = null;
            foreach (GameObject o in _active?._objects.ToArray() ?? new GameObject[0])
            {
                o.DestroyNow();
            }
            _active = LoadingScene = new Scene(sceneName);
            _builders[sceneName]();
            LoadingScene = null;
            foreach (GameObject o in _active._objects.ToArray())
            {
                o.Wake();
            }
        }

        internal static void LoadPending()
        {
            if (_pendingLoad != null)
            {
                LoadNow(_pendingLoad);
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Host side: start play and run frames.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// Start play afresh: time from 0, no input, the named scene loaded now.
        /// </summary>
        public static void Play(string sceneName)
        {
            Time._frameCount = 0;
            Input.NextFrame(); // twice: no input in this frame or the next
            Input.NextFrame();
            Object.FlushDestroys();
            SceneManager.LoadNow(sceneName);
        }

        /// <summary>
        /// One frame: Start where due, FixedUpdate, Update, then pending Destroys and a pending scene load.
        /// </summary>
        public static void RunFrame()
        {
            Input.NextFrame();
            List<MonoBehaviour> scripts = SceneManager.GetActiveScene().Components<MonoBehaviour>();
            bool Live(MonoBehaviour s) => s && s.gameObject.activeInHierarchy;
            foreach (MonoBehaviour script in scripts.Where(s => Live(s) && !s._started))
            {
                script._started = true;
                script.Call("Start");
            }
            foreach (string method in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour script in scripts.Where(s => Live(s) && s._started))
                {
                    script.Call(method);
                }
            }
            Object.FlushDestroys();
            SceneManager.LoadPending();
            Time._frameCount++;
        }
    }

    /// <summary>
    /// One frame is one fixed step of 0.02 s, counted from the start of play.
    /// </summary>
    public static class Time
    {
        private const double Step = 0.02;

        internal static int _frameCount;

        public static float fixedDeltaTime => (float)Step;

        public static float deltaTime => fixedDeltaTime;

        public static float time => (float)(_frameCount * Step);

        public static float fixedTime => time;
    }

    public static class Input
    {
        private static HashSet<string> _keysDown = new HashSet<string>();
        private static HashSet<string> _nextKeysDown = new HashSet<string>();
        private static List<Touch> _touches = new List<Touch>();
        private static List<Touch> _nextTouches = new List<Touch>();

        /// <returns>True in the frame that the key went down.</returns>
        public static bool GetKeyDown(string name)
        {
            return _keysDown.Contains(name);
        }

        /// <summary>
        /// This frame's touches.
        /// </summary>
        public static Touch[] touches => _touches.ToArray();

        /// <summary>
        /// Host side: the key goes down in the next frame.
        /// </summary>
        public static void PressKey(string name)
        {
            _nextKeysDown.Add(name);
        }

        /// <summary>
        /// Host side: the finger touches in the next frame.
        /// </summary>
        public static void AddTouch(int fingerId, TouchPhase phase)
        {
            _nextTouches.Add(new Touch { fingerId = fingerId, phase = phase });
        }

        internal static void NextFrame()
        {
            (_keysDown, _nextKeysDown) = (_nextKeysDown, new HashSet<string>());
            (_touches, _nextTouches) = (_nextTouches, new List<Touch>());
        }
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }
}
