// Stand-in for the Unity engine (GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform):
// objects holding components, active state, parenting, and the coroutine/Invoke calls of MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool m_active = true;
        internal bool m_keep;
        internal bool m_asset;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            transform = new Transform { m_go = this };
            this.components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = AddRaw(type);
            if (c is MonoBehaviour b) EngineHost.Added(b);
            return c;
        }

        /// <summary>Adds a component without waking it; a RectTransform replaces the Transform.</summary>
        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.m_go = this;
            if (c is Transform t)
            {
                Transform old = transform;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation;
                t.m_parent = old.m_parent;
                if (t.m_parent != null) t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
                t.m_children.AddRange(old.m_children);
                foreach (Transform child in t.m_children) child.m_parent = t;
                components[0] = transform = t;
                old.m_destroyed = true;
                return t;
            }
            components.Add(c);
            if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
            return c;
        }

        /// <summary>First active object with that name, in creation order.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.objects)
                if (!go.m_destroyed && go.m_name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled != value) { m_enabled = value; if (this is MonoBehaviour b) EngineHost.EnabledChanged(b); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.Finish(routine); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    /// <summary>
    /// Only World exists here, while Unity's Space also has Self, so every Translate call moves in
    /// world space.
    /// </summary>
    public enum Space { World }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>World position: the parent's position plus localPosition (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }
        /// <summary>
        /// Here rotation is just localRotation, and parents are ignored; in Unity it is the world
        /// rotation, combining every parent's rotation.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = m_go.activeInHierarchy;
            Vector3 world = position;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            // Only the world position is kept here, while Unity also keeps world rotation and
            // scale when worldPositionStays is true.
            if (worldPositionStays) position = world;
            if (was != m_go.activeInHierarchy) EngineHost.ActiveChanged(m_go, !was);
        }

        /// <summary>Moves by translation in world space.</summary>
        public void Translate(Vector3 translation, Space relativeTo) { position += translation; }
    }

    /// <summary>
    /// This class adds nothing to Transform in this stub, unlike Unity's RectTransform, which
    /// carries anchors, pivot and size for UI layout.
    /// </summary>
    public sealed class RectTransform : Transform
    {
    }
}
