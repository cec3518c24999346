// Stand-in for the Unity engine: objects, components, scripts and coroutines (written from the scripts' calls).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        string objName = "";
        internal bool destroyed;
        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { Component c = this as Component; return c != null ? c.gameObject.name : objName; }
            set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objName = value; }
        }

        // Unity's "fake null": a destroyed object, or a component that was made with new, equals null.
        static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed || (o is Component && ReferenceEquals(((Component)o).go, null));
        }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null)) return Dead(a);
            if (ReferenceEquals(a, null)) return Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Dead(obj)) EngineHost.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }
        public static Object Instantiate(Object original) { return EngineHost.Clone(original); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            g.keep = true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.Live<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfValue = true, inScene = true, keep;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            EngineHost.objects.Add(this);
            foreach (Type t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        Component Attach(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && (tr.parentTr == null || tr.parentTr.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            if (value) EngineHost.Awake(this);
            else foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true)) b.routines.Clear();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            Component c = Attach(componentType);
            EngineHost.Awake(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in EngineHost.Tree(this))
                if (includeInactive || g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        /// <summary>
        /// Only an exact name match counts. Unity's GameObject.Find treats a name containing '/' as
        /// a path through the hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            routines.Add(c);
            EngineHost.Advance(this, c);
            return c;
        }
        // Stops only the running instance of this very enumerator, as Unity does.
        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(c => c.routine == routine);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal int frame;
        internal float time;
        internal Coroutine(IEnumerator routine) { this.routine = routine; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The tooltip text is dropped, while Unity's TooltipAttribute keeps it in its tooltip field.
    /// </summary>
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }
}
