// Stand-in for Unity's UnityEngine.Object: base of every engine object, with Unity's "fake null" (a destroyed object equals null), Instantiate, Destroy and the Find helpers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return NameOf(); }
            set { SetName(value); }
        }

        internal virtual string NameOf() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            // This sets the flag on the root of the object's hierarchy even when the object is a
            // child; Unity keeps only root GameObjects this way, and for a child it warns and does
            // nothing.
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, false)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> all = Engine.FindAll(typeof(T), false);
            T[] result = new T[all.Count];
            for (int i = 0; i < all.Count; i++) result[i] = (T)all[i];
            return result;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Object.Instantiate's copier: GameObjects with their children and components; each component's
    /// fields copied (lists and arrays copied, [Serializable] objects copied, references into the copied tree re-pointed),
    /// fields of other types (delegates, dictionaries, ...) keep what the component's constructor gave them.</summary>
    internal static class Cloner
    {
        private sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if (srcGo == null)
            {
                // This is a plain member-wise copy, so reference fields such as arrays and
                // dictionaries stay shared with the original; Unity's Instantiate of an asset such
                // as a Mesh or Material gives an independent copy instead.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            List<GameObject> created = new List<GameObject>();
            GameObject root = CopyTree(srcGo, map, pairs, created);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

            Transform rt = root.transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            foreach (GameObject go in created) Engine.Register(go);
            if (root.activeInHierarchy)
            {
                root.m_ActiveSelf = false;
                root.SetActive(true);
            }
            return original is Component ? (Object)map[original] : root;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
        {
            GameObject go = new GameObject(src.name, src.m_ActiveSelf);
            created.Add(go);
            map[src] = go;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
                go.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject nchild = CopyTree(child.m_GameObject, map, pairs, created);
                nchild.transform.m_Parent = t;
                t.m_Children.Add(nchild.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type type = src.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                 && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    object copy;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, 0, out copy)) f.SetValue(dst, copy);
                }
            }
        }

        private static bool TryCopyValue(object value, Type declared, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            if (typeof(Delegate).IsAssignableFrom(declared)) return false;
            if (value == null || declared.IsValueType || value is string) return true;
            object mapped;
            if (value is Object) { if (map.TryGetValue(value, out mapped)) copy = mapped; return true; }
            if (depth > 7) return false;
            Type vt = value.GetType();
            if (vt.IsArray)
            {
                Array a = (Array)value;
                Array na = (Array)a.Clone();
                if (a.Rank == 1)
                {
                    for (int i = 0; i < a.Length; i++)
                    {
                        object e;
                        if (TryCopyValue(a.GetValue(i), vt.GetElementType(), map, depth + 1, out e)) na.SetValue(e, i);
                    }
                }
                copy = na;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList src = (System.Collections.IList)value;
                System.Collections.IList nl = (System.Collections.IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object item in src)
                {
                    object e;
                    nl.Add(TryCopyValue(item, et, map, depth + 1, out e) ? e : item);
                }
                copy = nl;
                return true;
            }
            if (vt.IsClass && vt.IsDefined(typeof(SerializableAttribute), false) && (vt.Namespace == null || !vt.Namespace.StartsWith("System")))
            {
                object n = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(value, null);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        object e;
                        if (TryCopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out e)) f.SetValue(n, e);
                    }
                }
                copy = n;
                return true;
            }
            return false;
        }
    }
}
