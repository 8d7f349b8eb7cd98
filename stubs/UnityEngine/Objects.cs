// Headless stand-in for UnityEngine used to run SwimFish: objects, components, transforms, behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Unlike Unity, which clones the original's whole hierarchy with its components and field
        /// values, this makes a fresh object named with "(Clone)" that gets only the types listed
        /// in scripts, and any original that is not a GameObject fails the cast.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject prefab = (GameObject)original;
            GameObject copy = new GameObject(prefab.name + "(Clone)");
            copy.inCopy = true;
            copy.copyRoot = true;
            List<MonoBehaviour> added = new List<MonoBehaviour>();
            foreach (Type t in prefab.scripts ?? new Type[0])
                added.Add((MonoBehaviour)copy.Add(t));
            foreach (MonoBehaviour mb in added)
                if (!mb.awoken && copy.activeInHierarchy) Host.Awake(mb);
            return copy;
        }

        public static void Destroy(Object obj) { if (obj != null) Host.Destroy(obj); }
        /// <summary>
        /// Empty body: Unity keeps the object alive across scene loads, while here the call does
        /// nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inCopy, inScene, copyRoot;
        internal Type[] scripts;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            tr = (Transform)Add(typeof(Transform));
            this.inScene = inScene;
            if (inScene) Host.Objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Adds a Renderer when none exists, whereas Unity's renderer property returns null for an
        /// object without one.
        /// </summary>
        public Renderer renderer { get { return GetComponent<Renderer>() ?? AddComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public static GameObject Find(string name)
        {
            string[] segs = name.Split('/');
            foreach (GameObject o in Host.Objects.ToArray())
            {
                if (o.tr.parent != null || o.name != segs[0] || !o.active) continue;
                Transform t = segs.Length == 1 ? o.tr : o.tr.Find(name.Substring(segs[0].Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal Component Add(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour && inScene) Host.Behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Add(typeof(T));
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) Host.Awake(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T) return (T)c;
            // Unlike Unity, which returns null for a missing component, an object inside a copy
            // gets an Animation or TextMesh added on demand, while any other missing type still
            // gives null.
            if (inCopy && (typeof(T) == typeof(Animation) || typeof(T) == typeof(TextMesh))) return AddComponent<T>();
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list) where T : Component
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T) list.Add((T)c);
            foreach (Transform child in tr.children)
                child.gameObject.Collect(list);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Activated();
            if (was && !activeInHierarchy) Host.StopInactiveRoutines();
        }

        void Activated()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !((MonoBehaviour)c).awoken && activeInHierarchy) Host.Awake((MonoBehaviour)c);
            foreach (Transform child in tr.children.ToArray())
                if (child.gameObject.active) child.gameObject.Activated();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public override string name { get { return go.name; } set { go.name = value; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public Renderer renderer { get { return go.renderer; } }
        public Animation animation { get { return go.animation; } }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform par;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return par; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                if (par != null) par.children.Remove(this);
                par = value;
                if (par != null) par.children.Add(this);
                position = pos;
                rotation = rot;
                localScale = par == null ? scale : Div(scale, par.lossyScale);
            }
        }

        internal Vector3 lossyScale { get { return par == null ? localScale : Vector3.Scale(par.lossyScale, localScale); } }

        public Quaternion rotation
        {
            get { return par == null ? localRotation : par.rotation * localRotation; }
            set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }

        public Vector3 position
        {
            get { return par == null ? localPosition : par.position + par.rotation * Vector3.Scale(par.lossyScale, localPosition); }
            set { localPosition = par == null ? value : Div(Quaternion.Inverse(par.rotation) * (value - par.position), par.lossyScale); }
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }

        // Inside a prefab's copy a missing child is made blank, so the scripts' lookups succeed
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string seg in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == seg) { next = c; break; }
                if (next == null && t.gameObject.inCopy)
                {
                    GameObject o = new GameObject(seg);
                    o.inCopy = true;
                    o.transform.par = t;
                    t.children.Add(o.transform);
                    next = o.transform;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
