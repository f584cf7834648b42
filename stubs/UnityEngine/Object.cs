// Stand-in for the engine's UnityEngine.Object family (Object, ScriptableObject, Resources, HideFlags): lifetime with fake null, Instantiate, lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only two of the engine's flags are declared here. Unity's HideFlags also has None,
    /// HideInHierarchy, HideInInspector, NotEditable and other bits, which combine to make these
    /// two values.
    /// </summary>
    [Flags]
    public enum HideFlags { DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal int id = ++EngineHost.nextId;
        internal bool destroyed;
        string m_Name = "";
        public HideFlags hideFlags;

        internal virtual bool alive { get { return !destroyed; } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }
        public string name { get { return GetName(); } set { SetName(value); } }

        static bool Alive(Object o) { return (object)o != null && o.alive; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), ba = Alive(b);
            return aa && ba ? ReferenceEquals(a, b) : aa == ba;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return alive ? name + " (" + GetType().FullName + ")" : "null"; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) EngineHost.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return EngineHost.SceneObjects(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.SceneObjects(typeof(T), false).Cast<T>().ToArray(); }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.id = ++EngineHost.nextId;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { EngineHost.Send(copy, "Awake"); EngineHost.Send(copy, "OnEnable"); }
                return copy;
            }
            GameObject root;
            EngineHost.suppress++;
            try
            {
                root = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                {
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                }
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent)
                {
                    t.m_Parent = parent;
                    parent.children.Add(t);
                }
                if (placed)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                else if (!parent)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            finally { EngineHost.suppress--; }
            EngineHost.ActivateTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { m_ActiveSelf = s.m_ActiveSelf, tag = s.tag, layer = s.layer, hideFlags = s.hideFlags };
            map[s] = g;
            if (s.transform is RectTransform sr)
            {
                g.UseRectTransform();
                ((RectTransform)g.transform).sizeDelta = sr.sizeDelta;
            }
            g.transform.m_LocalPosition = s.transform.m_LocalPosition;
            g.transform.m_LocalRotation = s.transform.m_LocalRotation;
            g.transform.m_LocalScale = s.transform.m_LocalScale;
            map[s.transform] = g.transform;
            foreach (Component c in s.components)
                if (!(c is Transform) && !c.destroyed) map[c] = g.AddComponentInternal(c.GetType(), false);
            foreach (Transform child in s.transform.children)
            {
                Transform ct = CloneTree(child.gameObject, map).transform;
                ct.m_Parent = g.transform;
                g.transform.children.Add(ct);
            }
            return g;
        }

        static bool Serialized(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object)) return false;
            if (t.IsArray || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth));
                return l;
            }
            // A serializable object nested more than six levels below the field being copied is
            // returned as the same reference, so the clone and the original share it. In Unity,
            // copies of plain serializable classes are never shared with the original.
            if (depth > 6 || !Serialized(t)) return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = EngineHost.SceneObjects(type, true);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
