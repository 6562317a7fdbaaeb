// Stand-in for the Unity engine (written from what src/ calls, not Unity's code): objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // A destroyed object equals null and is false as a bool, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Destroyed at the end of the frame in which t seconds have passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null)) Host.destroys.Add((obj, Host.clock + t));
        }
        public static void DestroyImmediate(Object obj) => obj?.Kill();
        // The object stays when the next scene loads.
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        internal virtual void Kill() => destroyed = true;

        // Copies the object with its components and children; references inside the copy point into the copy.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = original.CopyTree(null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool kept;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Unity runs Awake on the new component inside AddComponent when the object is active;
        /// this stub sends no message.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Inactive objects are searched too in this stub, whereas Unity's GetComponentsInChildren
        /// and GetComponentInChildren skip them unless includeInactive is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

        // Calls the named method, public or private, on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) Host.Call(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (var g in Tree().ToList()) g.SendMessage(methodName, value);
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined just finds nothing in this stub, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        internal override void Kill()
        {
            if (destroyed) return;
            // Behaviours that have started hear OnDestroy before they go.
            foreach (var c in Tree().SelectMany(g => g.components).Where(c => c.started).ToList()) Host.Call(c, "OnDestroy");
            foreach (var g in Tree().ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                Host.objects.Remove(g);
            }
            transform.parent?.children.Remove(transform);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, active = active };
            map[this] = g;
            map[transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = parent == null ? transform.position : transform.localPosition;
            g.transform.localRotation = parent == null ? transform.rotation : transform.localRotation;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var k = c.Copy();
                k.gameObject = g;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (var child in transform.children.ToList()) child.gameObject.CopyTree(g.transform, map);
            return g;
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => gameObject.BroadcastMessage(methodName, value);

        internal override void Kill()
        {
            if (started) Host.Call(this, "OnDestroy");
            destroyed = true;
            gameObject.components.Remove(this);
        }
        // The engine's own work on a component: a physics step, and the late step after Update.
        internal virtual void FixedStep() { }
        internal virtual void LateStep() { }
        /// <summary>
        /// MemberwiseClone copies every field, unserialised private ones too, and Instantiate
        /// remaps only fields holding an Object directly; Unity copies serialised fields only and
        /// also remaps references inside arrays and lists.
        /// </summary>
        internal virtual Component Copy()
        {
            var c = (Component)MemberwiseClone();
            c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield now; the frame loop resumes it after that.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(co);
            co.Next();
            return co;
        }
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.clock + time));
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double wake;

        internal void Next()
        {
            if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext())
            {
                Host.coroutines.Remove(this);
                return;
            }
            frame = Host.frame;
            wake = routine.Current is WaitForSeconds w ? Host.clock + w.seconds : 0;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }
}
