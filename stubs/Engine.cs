// Stand-in for Unity's player loop: the host's scenes, the frame, coroutines, time, input, logging and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float time;
            public int frame;
        }

        /// <summary>The scene builders in build order, registered by the host.</summary>
        public static Action[] Scenes = new Action[0];
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool quit;
        internal static int scene, pending = -1, frame;
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();

        /// <summary>Runs one frame with the given keys and buttons held.</summary>
        public static void Frame(params string[] held)
        {
            Input.before = Input.held;
            Input.held = new HashSet<string>(held);
            frame++;
            // Each frame lasts exactly 0.02 s times timeScale; Unity measures deltaTime from real
            // frame time and lets fixedDeltaTime be changed.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (pending >= 0)
            {
                Objects.ToList().ForEach(Kill);
                routines.Clear();
                destroys.Clear();
                scene = pending;
                pending = -1;
                Scenes[scene]();
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate and physics run once per frame and not at all at timeScale 0; Unity runs
            // them zero or more times per frame.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Broadcast("Update");
            foreach (Routine r in routines.ToList())
            {
                if (routines.Contains(r) && !r.owner.destroyed && frame > r.frame && Time.time >= r.time) Step(r);
            }
            foreach (var d in destroys.Where(d => Time.time >= d.time).ToList())
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>());

        /// <summary>Sends a message to every started behaviour of the active objects.</summary>
        public static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList()) Send(b, message);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && !c.destroyed && c.gameObject.activeInHierarchy) m.Invoke(c, args);
        }

        internal static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.time = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        /// <summary>
        /// A destroyed component is only flagged and stays in its object's list, and a destroyed
        /// object's children stay in Objects; Unity removes the component and destroys the children
        /// too.
        /// </summary>
        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                Objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
        }

        /// <summary>Sets a component's field by name, private serialized ones too, as scene loading does.</summary>
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, value);
            return component;
        }
    }

    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;
        public static float time, deltaTime, timeScale = 1f;
    }

    public enum KeyCode
    {
        R,
        Space,
        Escape
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        public static Vector3 mousePosition;

        static int Held(string name) => held.Contains(name) ? 1 : 0;

        /// <summary>
        /// Only W, A, S and D drive the axes, and any name but Horizontal reads as vertical;
        /// Unity's defaults add the arrow keys and reject unknown axes.
        /// </summary>
        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Held("D") - Held("A") : Held("W") - Held("S");

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());

        /// <summary>Lets every key go, so that the next frame's held names are fresh presses.</summary>
        public static void Release()
        {
            held.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.Scenes.Length;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };

        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine("load scene " + sceneBuildIndex);
            Engine.pending = sceneBuildIndex;
        }
    }
}
