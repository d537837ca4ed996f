// Stand-in for the Unity engine: objects, components, the scene and its frame loop, with the calls
// that a host (the example) makes to load a scene, run frames and hand on input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Gone
        {
            get { return destroyed; }
        }

        // As in the engine, an object that is destroyed compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.Gone, bGone = b is null || b.Gone;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            foreach (MonoBehaviour b in Engine.All<MonoBehaviour>(copy.transform))
            {
                b.Wake();
            }
            return copy;
        }

        /// <summary>
        /// Destroys at once, detaching the object and marking it and its children; Unity waits
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.Detach();
            obj.Drop();
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal override bool Gone
        {
            get { return gameObject.destroyed; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; private set; }

        // Every object here carries a RectTransform, as the scripts' objects are UI objects.
        public GameObject(string name) : this(name, new RectTransform())
        {
            transform.Attach(null);
        }

        GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            Add(t);
        }

        /// <summary>
        /// Each name is looked up along a path from the roots, so Find("Field") matches only a root
        /// object, where Unity finds an object of that name anywhere in the scene.
        /// </summary>
        public static GameObject Find(string path)
        {
            Transform t = null;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = t is null ? Engine.roots.Find(r => r.gameObject.name == part) : t.Find(part);
                if (t is null)
                {
                    return null;
                }
            }
            return t?.gameObject;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name, (Transform)transform.Clone());
            foreach (Component c in components)
            {
                if (!(c is Transform))
                {
                    copy.Add(c.Clone());
                }
            }
            copy.transform.Attach(parent);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Drop()
        {
            destroyed = true;
            foreach (Transform child in transform.children)
            {
                child.gameObject.Drop();
            }
        }
    }

    // No rotation or scale: a position is the parent's position plus the local one.
    public class Transform : Component
    {
        public Vector3 localPosition;
        /// <summary>
        /// right and up are fixed fields here, where Unity derives them from the rotation.
        /// </summary>
        public Vector3 right = new Vector3(1, 0, 0), up = new Vector3(0, 1, 0);
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent is null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            return children.Find(c => c.gameObject.name == n);
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Attach(p);
            position = world;
        }

        internal void Attach(Transform p)
        {
            Detach();
            parent = p;
            (p is null ? Engine.roots : p.children).Add(this);
        }

        internal void Detach()
        {
            (parent is null ? Engine.roots : parent.children).Remove(this);
        }

        internal override Component Clone()
        {
            Transform t = (Transform)base.Clone();
            t.children = new List<Transform>();
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Writes straight to the console, where Unity's print goes through Debug.Log.
        /// </summary>
        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }

        internal void Wake()
        {
            awoken = true;
            Run("Awake");
        }

        internal void Run(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    // The host's side of the engine: scenes, frames and input, called by the example.
    public static class Engine
    {
        public static bool quit;
        internal static List<Transform> roots = new List<Transform>();
        internal static List<(MonoBehaviour who, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;
        internal static int next = -1;
        static Action[] scenes;

        // Clears everything, as a new start of the program does, and loads scene 0.
        public static void Boot(params Action[] builders)
        {
            foreach (Transform r in roots.ToArray())
            {
                Object.Destroy(r.gameObject);
            }
            scenes = builders;
            invokes.Clear();
            time = 0;
            next = -1;
            quit = false;
            Load(0);
        }

        static void Load(int index)
        {
            foreach (Transform r in roots.ToArray())
            {
                if (!r.gameObject.kept)
                {
                    Object.Destroy(r.gameObject);
                }
            }
            scenes[index]();
            foreach (MonoBehaviour b in All<MonoBehaviour>(null))
            {
                if (!b.awoken && b != null)
                {
                    b.Wake();
                }
            }
        }

        public static void Frame()
        {
            foreach (GridLayoutGroup g in All<GridLayoutGroup>(null))
            {
                g.Arrange();
            }
            List<MonoBehaviour> all = All<MonoBehaviour>(null);
            foreach (MonoBehaviour b in all)
            {
                if (b != null && !b.started)
                {
                    b.started = true;
                    b.Run("Start");
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (b != null)
                {
                    b.Run("Update");
                }
            }
            time += Time.deltaTime;
            foreach (var call in invokes.FindAll(c => c.at <= time))
            {
                invokes.Remove(call);
                if (call.who != null)
                {
                    call.who.Run(call.method);
                }
            }
            if (next >= 0)
            {
                int index = next;
                next = -1;
                Load(index);
            }
        }

        // The components of type T under a transform, or in the whole scene when it is null.
        internal static List<T> All<T>(Transform from)
        {
            List<T> found = new List<T>();
            foreach (Transform t in from is null ? roots.ToArray() : new[] { from })
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T one)
                    {
                        found.Add(one);
                    }
                }
                foreach (Transform child in t.children)
                {
                    found.AddRange(All<T>(child));
                }
            }
            return found;
        }

        // Whether input reaches the object: every CanvasGroup on it and above it blocks raycasts,
        // and for a control, is interactable too.
        public static bool Reaches(GameObject target, bool control)
        {
            for (Transform t = target.transform; !(t is null); t = t.parent)
            {
                CanvasGroup cg = t.GetComponent<CanvasGroup>();
                if (cg != null && (!cg.blocksRaycasts || control && !cg.interactable))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool Click(GameObject target)
        {
            Button button = target?.GetComponent<Button>();
            if (button == null || !Reaches(target, true))
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        public static bool SetValue(GameObject target, float value)
        {
            Slider slider = target?.GetComponent<Slider>();
            Dropdown dropdown = target?.GetComponent<Dropdown>();
            if (slider == null && dropdown == null || !Reaches(target, true))
            {
                return false;
            }
            if (slider != null)
            {
                slider.value = value;
            }
            else
            {
                dropdown.value = (int)value;
            }
            return true;
        }

        public static bool Pointer(GameObject target, EventTriggerType type, Vector3 at)
        {
            EventTrigger trigger = target?.GetComponent<EventTrigger>();
            if (trigger == null || !Reaches(target, false))
            {
                return false;
            }
            Input.mousePosition = at;
            foreach (EventTrigger.Entry entry in trigger.triggers)
            {
                if (entry.eventID == type)
                {
                    entry.callback.Invoke(new BaseEventData());
                }
            }
            return true;
        }

        // A prefab: an object kept out of the scene, which nothing finds, wakes or updates.
        public static GameObject Asset(string name)
        {
            GameObject g = new GameObject(name);
            g.transform.Detach();
            return g;
        }
    }
}
