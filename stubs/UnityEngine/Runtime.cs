// Stand-in for the Unity engine's player loop, time, input, console, screen, gizmos and resources:
// only the members that the scripts in src/ and the example call. The host (the example or a test)
// builds the scene, sets input and runs frames through PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode
    {
        J,
        K
    }

    /// <summary>
    /// The host sets axis values and presses keys; a key press is seen by GetKeyDown in the next
    /// frame only.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>
    /// Editor drawing: no renderer is rebuilt, so nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    /// <summary>
    /// A sprite is found when Resources/path.png ships beside the running program.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite) || !File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")))
            {
                return null;
            }
            return new Sprite { name = path } as T;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Every GameObject made joins the scene. Each frame lasts Time.deltaTime: Awake and then Start
    /// for the behaviours added since the last frame, FixedUpdate, the physics step, Update, then
    /// the coroutines. Behaviours of inactive objects get no calls.
    /// </summary>
    public static class PlayerLoop
    {
        private class Routine
        {
            public IEnumerator steps;
            public int resumeFrame;
        }

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> running = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        public static void Run(int frames)
        {
            Application.isPlaying = true;
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Input.NextFrame();
                List<MonoBehaviour> starting = waking.FindAll(b => b.gameObject.activeInHierarchy);
                waking.RemoveAll(starting.Contains);
                starting.ForEach(b => Send(b, "Awake"));
                starting.ForEach(b => Send(b, "Start"));
                running.AddRange(starting);
                SendAll("FixedUpdate");
                Physics.Step();
                SendAll("Update");
                foreach (Routine routine in routines.ToArray())
                {
                    if (frame >= routine.resumeFrame)
                    {
                        Resume(routine);
                    }
                }
            }
            Application.isPlaying = false;
        }

        public static void Clear()
        {
            scene.Clear();
            waking.Clear();
            running.Clear();
            routines.Clear();
            Physics.contacts.Clear();
            Input.Clear();
            frame = 0;
        }

        internal static void Add(GameObject gameObject)
        {
            scene.Add(gameObject);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            waking.Add(behaviour);
        }

        /// <summary>
        /// Runs to the first yield at once; null resumes in the next frame, WaitForSeconds once its
        /// time in frames has passed.
        /// </summary>
        internal static void StartCoroutine(IEnumerator steps)
        {
            Routine routine = new Routine { steps = steps };
            routines.Add(routine);
            Resume(routine);
        }

        private static void Resume(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            float wait = routine.steps.Current is WaitForSeconds seconds ? seconds.seconds : Time.deltaTime;
            routine.resumeFrame = frame + (int)Math.Round(wait / Time.deltaTime);
        }

        internal static IEnumerable<T> Active<T>()
        {
            foreach (GameObject gameObject in scene.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components.ToArray())
                    {
                        if (component is T found)
                        {
                            yield return found;
                        }
                    }
                }
            }
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in running.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void SendTo(GameObject gameObject, string message, object argument)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
