// Stand-in for Unity's UnityEngine.Object: names, destroyed-equals-null, Instantiate (clone with reference remapping),
// Destroy at the end of the frame, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name;
        [NonSerialized] int m_id;
        static int s_next_id;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID()
        {
            // IDs here are handed out on the first request, counting up from 1, so their order
            // follows the order of the calls; Unity gives an object its ID when the object is
            // created.
            if (m_id == 0) m_id = ++s_next_id;
            return m_id;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return GetInstanceID(); }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Component comp = original as Component;
            GameObject go = comp != null ? comp.gameObject : original as GameObject;
            if (go == null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(go, null, map, pairs);
            foreach (Component c in pairs) CopyFields(c, map[c], map);
            root.name = go.name + "(Clone)";
            root.transform.position = place ? position : go.transform.position;
            root.transform.rotation = place ? rotation : go.transform.rotation;
            if (!PlayerLoop.BuildingAssets)
            {
                root.MakeLive();
                if (root.activeInHierarchy) root.Propagate(true);
            }
            return comp != null ? (Object)map[comp] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            map[src] = dst;
            dst.m_active_self = src.m_active_self;
            dst.layer = src.layer;
            dst.tag = src.tag;
            if (parent != null)
            {
                dst.transform.m_parent = parent;
                parent.m_children.Add(dst.transform);
            }
            foreach (Component c in src.m_components)
            {
                Component n = c is Transform ? dst.transform : (Component)NewInstance(c.GetType());
                if (!(c is Transform))
                {
                    n.m_game_object = dst;
                    dst.m_components.Add(n);
                }
                map[c] = n;
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.m_children) CloneTree(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        internal static object NewInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool IsSerializedType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializedElement(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializedElement(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsEngineType(t)) return true;
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializedElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializedType(t); }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsLiteral) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
            return IsSerializedType(f.FieldType);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field of a [Serializable] class type stays null in the copy here; Unity's
            // serializer fills such a field with a new instance.
            if (v == null) return null;
            object mapped;
            // The map is checked first, so an object reached through two fields is copied once and
            // both copied fields share it; Unity's serializer gives each field of a plain
            // serializable class its own copy.
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object) return v;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate) return v;
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[v] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            IDictionary dict = v as IDictionary;
            if (dict != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            IList list = v as IList;
            if (list != null && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!IsEngineType(t) && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object obj = NewInstance(t);
            map[v] = obj;
            CopyFields(v, obj, map);
            return obj;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so an asset is destroyed either way;
        /// Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null) go.DestroyTree();
            else if (comp is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (comp != null) comp.DestroyComponent();
            else obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component comp = target as Component;
            GameObject go = comp != null ? comp.gameObject : target as GameObject;
            // This stub marks the root of a child object instead; Unity only warns that
            // DontDestroyOnLoad works for root objects or components on root objects.
            if (go != null) go.transform.root.gameObject.m_dont_destroy_on_load = true;
        }

        // ---- Find ----

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_all)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
    }
}
