// Stands in for the Unity engine: its player loop (scenes, frames, messages, coroutines, time),
// driven by the host (example/) and the tests through Engine.
using System.Collections;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new();
        public static readonly Dictionary<string, float> Inputs = new();
        public static string Scene;
        public static Button Selected;
        public static bool Quitting;
        internal static readonly List<GameObject> Objects = new();
        internal static readonly List<GameObject> Destroyed = new();
        internal static readonly List<Routine> Routines = new();
        internal static bool Building;
        internal static string PendingScene;
        private static int _frame;
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new();

        public static void Frame()
        {
            // Each frame is a fixed step, 1/60 s unless targetFrameRate is set;
            // realtimeSinceStartup follows it, not the clock as in Unity.
            var step = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1 / 60f;
            Time.realtimeSinceStartup += step;
            Time.deltaTime = step * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            _frame++;
            SendAll("Start");
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, whereas Unity
            // runs it on its own fixed timestep, zero or more times a frame.
            SendAll("FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            SendAll("Update");
            foreach (var routine in Routines.ToArray())
            {
                if (!routine.Owner.gameObject.scene || !routine.Owner.gameObject.activeInHierarchy)
                {
                    Routines.Remove(routine);
                }
                else if (routine.Frame < _frame && Time.timeSinceLevelLoad >= routine.Until)
                {
                    Step(routine);
                }
            }
            Destroyed.ForEach(Leave);
            Destroyed.Clear();
            Objects.RemoveAll(o => !o.scene);
            if (PendingScene != null)
            {
                Load(PendingScene);
            }
        }

        private static void Load(string scene)
        {
            Objects.ForEach(o => o.scene = false);
            Objects.Clear();
            Building = true;
            Scenes[scene]();
            Building = false;
            Scene = scene;
            PendingScene = null;
            Time.timeSinceLevelLoad = 0;
            foreach (var o in Objects.Where(o => o.transform.parent == null).ToArray())
            {
                Wake(o);
            }
        }

        /// <summary>
        /// Destroyed objects only leave the scene; no OnDestroy or OnDisable message is sent,
        /// unlike Unity.
        /// </summary>
        private static void Leave(GameObject o)
        {
            o.scene = false;
            foreach (var child in o.transform.children)
            {
                Leave(child.gameObject);
            }
        }

        internal static void Wake(GameObject o)
        {
            if (Building || !o.scene || !o.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in o.GetComponents<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Method(behaviour.GetType(), "Awake")?.Invoke(behaviour, null);
            }
            foreach (var child in o.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        private static void SendAll(string message)
        {
            foreach (var o in Objects.ToArray())
            {
                Send(o, message);
            }
        }

        internal static void Send(GameObject o, string message, object argument = null)
        {
            if (!o.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in o.GetComponents<MonoBehaviour>())
            {
                if (!behaviour.enabled || message == "Start" && behaviour.started)
                {
                    continue;
                }
                behaviour.started |= message == "Start";
                Method(behaviour.GetType(), message)?.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out var method))
            {
                _methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator enumerator, string name)
        {
            var routine = new Routine { Owner = owner, Enumerator = enumerator, Name = name };
            Routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            routine.Frame = _frame;
            if (!routine.Enumerator.MoveNext())
            {
                Routines.Remove(routine);
            }
            else
            {
                // Any yield but WaitForSeconds, WaitForEndOfFrame and WaitForFixedUpdate included,
                // resumes on the next frame, not at the end of this frame or after the next
                // physics step as in Unity.
                routine.Until = routine.Enumerator.Current is WaitForSeconds wait ? Time.timeSinceLevelLoad + wait.Seconds : 0;
            }
        }

        internal class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Enumerator;
            public string Name;
            public int Frame;
            public float Until;
        }
    }

    public static class Time
    {
        public static float deltaTime, timeSinceLevelLoad, realtimeSinceStartup, timeScale = 1;
    }

    public class WaitForSeconds(float seconds)
    {
        internal float Seconds => seconds;
    }

    public class WaitForEndOfFrame { }

    public class WaitForFixedUpdate { }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void Quit() => Engine.Quitting = true;
    }

    public static class Input
    {
        public static float GetAxis(string axisName) => Engine.Inputs.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetKey(KeyCode key) => GetAxis(key.ToString()) != 0;
    }

    public enum KeyCode { T }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
    }
}
