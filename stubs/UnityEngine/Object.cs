// Plain stand-in for the Unity engine (UnityEngine): objects, components, the hierarchy and the
// script messages (Awake, OnEnable, OnDisable, SendMessage). Only what the game's scripts, the
// example and the tests call. Nothing is rendered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        internal bool Destroyed;

        public Object() { Live.Add(this); }

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.Destroyed, bNull = (object)b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && Destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destroys at once and sends no OnDisable or OnDestroy, unlike Unity, which sends them and
        /// delays the destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Cast<Transform>().ToList())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component c in go.Components.ToList())
                {
                    c.Destroyed = true;
                    Live.Remove(c);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
            Live.Remove(obj);
        }

        /// <summary>Copies the object with its components (not its children) to the given pose.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer, tag = original.tag };
            copy.SetActive(false);
            foreach (Component c in original.Components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies fields shallowly, so a copy's references to the
                // original's own components stay on the original, where Unity points them at the
                // copy.
                copy.Attach(c.Clone());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>The live objects of type T, on active objects unless includeInactive, oldest first.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return Live.OfType<T>().Where(o => includeInactive || (o is GameObject go ? go : ((Component)(Object)o).gameObject).activeInHierarchy).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Propagate(value);
            }
        }

        // Sends the activation change to this object's components, then to its active children.
        void Propagate(bool active)
        {
            foreach (Component c in Components.ToList())
            {
                if (active) Activate(c); else Deactivate(c);
            }
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                if (child.gameObject.activeSelf) child.gameObject.Propagate(active);
            }
        }

        void Activate(Component c)
        {
            if (!c.Awoken && activeInHierarchy && !c.Destroyed)
            {
                c.Awoken = true;
                c.Message("Awake");
            }
            if (c is Behaviour b && b.enabled && activeInHierarchy && !c.Destroyed)
            {
                c.Message("OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enabled && c.Awoken)
            {
                c.Message("OnDisable");
            }
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            c.Awoken = false;
            Components.Add(c);
            if (activeInHierarchy)
            {
                Activate(c);
            }
            return c;
        }

        /// <summary>On an active object Awake and OnEnable run at once; on an inactive one at its activation.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Calls the method, public or not, on each of the object's components that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message with no receiver does nothing here, where Unity's default option logs an
            // error.
            foreach (Component c in Components.ToList())
            {
                c.Message(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool Awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        internal Component Clone()
        {
            var copy = (Component)MemberwiseClone();
            Live.Add(copy);
            return copy;
        }

        internal void Message(string method, object value = null)
        {
            MethodInfo info = null;
            for (System.Type t = GetType(); info == null && t != null; t = t.BaseType)
            {
                info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
            }
            if (info == null)
            {
                return;
            }
            try
            {
                info.Invoke(this, info.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                // Exceptions reach the caller here; Unity logs an exception thrown by a script
                // message and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (Awoken && gameObject.activeInHierarchy)
                {
                    Message(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Parent scale is ignored both ways, unlike Unity, whose world position also scales
            // localPosition by the parents' scale.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Keeps the world pose while moving under the new parent.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                if (t == other) return true;
            }
            return false;
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
    }
}
