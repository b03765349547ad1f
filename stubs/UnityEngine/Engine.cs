// Stand-in for the Unity engine: the frame loop, coroutines and scene loading that Unity runs,
// with the host's side (the scene builders, Run, Reset) that a Unity player does by itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 1 / 60f;
        // The scene builders, by scene name: the host registers them, LoadScene calls them.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string scene = "", nextScene;
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;
        static double time { get { return frame / 60.0; } }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int wakeFrame;
            public double wakeTime;
        }

        // Runs a coroutine up to its next yield, and keeps it until it is due again.
        internal static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
                return;
            routine.wakeFrame = frame + 1;
            routine.wakeTime = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routines.Add(routine);
        }

        // Calls a script's method by name, as Unity calls Awake, Start, Update and messages.
        internal static object Send(Component component, string method, params object[] args)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info == null ? null : info.Invoke(component, args);
        }

        internal static void SendAll(GameObject obj, string method, params object[] args)
        {
            foreach (Component component in obj.components.ToArray())
                Send(component, method, args);
        }

        public static void Frame()
        {
            frame++;
            foreach (Component c in Active().Where(c => !c.awoken))
            {
                c.awoken = true;
                if (c.Alive())
                    Send(c, "Awake");
            }
            foreach (Component c in Active().Where(c => !c.started))
            {
                c.started = true;
                if (Send(c, "Start") is IEnumerator start)
                    ((MonoBehaviour)c).StartCoroutine(start);
            }
            foreach (Component c in Active())
                if (c.started && c.Alive())
                    Send(c, "Update");
            routines.RemoveAll(r => !r.owner.Alive());
            foreach (Routine r in routines.FindAll(r => frame >= r.wakeFrame && time + 1e-6 >= r.wakeTime))
            {
                routines.Remove(r);
                if (r.owner.Alive())
                    Advance(r);
            }
            if (nextScene != null)
                Load();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
                Frame();
        }

        // Destroys every object, the kept ones too: a fresh start for the host.
        public static void Reset()
        {
            foreach (GameObject obj in objects.FindAll(o => o.transform.parent == null))
                obj.Destroy();
            routines.Clear();
            nextScene = null;
        }

        static List<Component> Active()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
        }

        static void Load()
        {
            foreach (GameObject obj in objects.FindAll(o => !o.kept && o.transform.parent == null))
                obj.Destroy();
            scene = nextScene;
            nextScene = null;
            Scenes[scene]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.nextScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = Engine.scene }; }
    }
}
