// Stand-in for Unity (which can't be had here): Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the inspector attributes. It keeps names, tags, layers, the
// hierarchy, the components and their enabled state; the messages are sent by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Equals is plain reference identity here, so a destroyed object does not Equals null,
        /// unlike Unity, whose Equals applies the same destroyed-is-null rule as the == operator
        /// above.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copier.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copier.Instantiate(original, parent);
        }

        public static void Destroy(Object o)
        {
            Engine.Destroy(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            // Whatever object of a hierarchy is passed, its root is the one kept; Unity instead
            // keeps only root objects or components on them and warns when given a child.
            GameObject go = o as GameObject ?? (o as Component).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        internal virtual Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keep;

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.assetMode > 0;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            if (!isAsset)
            {
                Engine.roots.Add(this);
            }
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && Engine.building == 0)
            {
                Engine.Wake(c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Itself first, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            // The object's own components are searched even when it is inactive, while Unity's
            // GetComponentInChildren without includeInactive returns only components on active
            // objects.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.active)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool live;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        // Called when its object becomes active in a scene (a particle system that plays on awake).
        internal virtual void Activated()
        {
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool enableSent;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.routines.RemoveAll(r => r.owner == (object)this && r.name == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(r => r.owner == (object)this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, name = methodName, at = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(p => p.owner == (object)this && p.name == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(p => p.owner == (object)this && p.name == methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only constructs the instance; Unity's CreateInstance also calls the new object's
            // Awake and OnEnable, and this stub makes no such call.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class Coroutine
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
    }
}
