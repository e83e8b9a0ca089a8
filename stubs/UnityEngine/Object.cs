// Stand-in for the Unity engine (UnityEngine.Object, ScriptableObject, TextAsset): names, Unity's null
// rule (a destroyed object equals null), deferred Destroy, DontDestroyOnLoad, Instantiate and FindObjectOfType.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_name : m_name; }
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        /// <summary>
        /// Unity also treats an object with no native counterpart, such as a component made with
        /// new, as null; here only a set m_destroyed flag makes a live reference null.
        /// </summary>
        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) EngineHost.pendingDestroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keep = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineHost.Clone(original, position, rotation); }

        /// <summary>First component of type T on an active object, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.objects)
                if (!go.m_destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }
}
