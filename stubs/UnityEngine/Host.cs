// Stand-in for the Unity engine (written from what src/ calls, not Unity's code): the host's part, which the
// player program does in Unity: stepping frames, pressing keys and loading the scenes that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int frame;
        internal static double clock;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        // Ends the objects of the current scene but those kept, then builds the named one.
        public static void Load(string scene)
        {
            End();
            Debug.Log("(host) Loading scene " + scene);
            scenes[scene]();
        }

        static void End(bool all = false)
        {
            // The coroutines, Invokes and Destroys of ended objects lapse with them.
            foreach (var g in objects.Where(g => g.transform.parent == null && (all || !g.kept)).ToList()) g.Kill();
            loads.Clear();
            pendingScene = null;
        }

        // Clears the scene, the registered scenes and the clock.
        public static void Reset()
        {
            End(true);
            scenes.Clear();
            keys.Clear();
            clock = frame = 0;
            Time.time = Time.deltaTime = 0;
        }

        // The key is down during the next frame.
        public static void Press(KeyCode key) => keys.Add(key);

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Frame(dt);
        }

        public static void Frame(float dt = 0.02f)
        {
            frame++;
            clock += dt;
            Time.time = (float)clock;
            Time.deltaTime = Time.fixedDeltaTime = dt;
            foreach (var c in Live().OfType<MonoBehaviour>().Where(c => !c.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (var c in Live().OfType<MonoBehaviour>()) Call(c, "FixedUpdate");
            foreach (var c in Live()) c.FixedStep();
            foreach (var c in Live().OfType<MonoBehaviour>().Where(c => c.started))
                if (c.enabled && c.gameObject.activeInHierarchy) Call(c, "Update");
            foreach (var co in coroutines.ToList())
                if (co.frame < frame && Due(co.wake)) co.Next();
            foreach (var i in invokes.Where(i => Due(i.due)).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var c in Live()) c.LateStep();
            foreach (var d in destroys.Where(d => Due(d.due)).ToList())
            {
                destroys.Remove(d);
                d.obj.Kill();
            }
            foreach (var op in loads.ToList()) op.Step();
            keys.Clear();
            if (pendingScene != null) Load(pendingScene);
        }

        // A time is due once the clock reaches it, give or take the rounding of the frames' lengths.
        static bool Due(double time) => clock >= time - 1e-6;

        static List<Component> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !(c is Behaviour b) || b.enabled).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(Component c, string name, object value = null)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[key] = m;
            }
            if (m == null || c.destroyed) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
