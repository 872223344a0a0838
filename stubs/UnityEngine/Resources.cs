// Stand-in for Unity's Resources and TextAsset. Load gives what the Host registered under the path, else a blank
// placeholder, as Unity's deserializer would leave an asset with nothing set: for a path whose last part names a
// MonoBehaviour or ScriptableObject class, a prefab with that component (or an instance of that class); for other
// types a blank object of the type asked for. FillBlank gives every null serialized field a blank value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public static class Resources
    {
        private const int MAX_FILL_DEPTH = 3;

        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_blanks = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_classes = new Dictionary<string, Type>();

        // Host side: the asset that Load gives for this path (a GameObject registered here should be an asset).
        public static void Register(string path, Object asset) { s_registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (s_registered.TryGetValue(path, out asset))
            {
                return of_type(asset, systemTypeInstance);
            }
            string key = path + "|" + systemTypeInstance.FullName;
            if (!s_blanks.TryGetValue(key, out asset) || asset == null)
            {
                asset = blank_asset(path.Substring(path.LastIndexOf('/') + 1), systemTypeInstance);
                s_blanks[key] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> pair in s_registered)
            {
                if (pair.Key == path || pair.Key.StartsWith(path + "/"))
                {
                    Object asset = of_type(pair.Value, systemTypeInstance);
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_blanks))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    s_blanks.Remove(pair.Key);
                }
            }
        }

        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

        // Fills the null serialized fields of the components under the object (the Host may use it on its scene).
        public static void FillBlank(GameObject go) { fill(go, 0); }

        private static Object of_type(Object asset, Type type)
        {
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object blank_asset(string name, Type asked)
        {
            Type named = find_class(name);
            if (named != null && asked.IsAssignableFrom(named) && typeof(ScriptableObject).IsAssignableFrom(named))
            {
                return blank_object(named, name, 0);
            }
            bool component_asked = typeof(Component).IsAssignableFrom(asked);
            if (asked == typeof(Object) || asked == typeof(GameObject) || component_asked)
            {
                Type type = named != null && typeof(Component).IsAssignableFrom(named) && (asked.IsAssignableFrom(named) || asked == typeof(GameObject)) ? named : asked;
                GameObject prefab = new GameObject(name, true);
                Component component = type.IsAbstract || !typeof(Component).IsAssignableFrom(type) ? null : prefab.AddComponent(type);
                fill(prefab, 0);
                return component_asked ? (Object)component : prefab;
            }
            return blank_object(asked, name, 0);
        }

        // A MonoBehaviour or ScriptableObject class of that name in any loaded assembly.
        private static Type find_class(string name)
        {
            Type found;
            if (s_classes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition
                        && (typeof(MonoBehaviour).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t)))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_classes[name] = found;
            return found;
        }

        private static void fill(GameObject go, int depth)
        {
            foreach (Component component in go.GetComponentsInChildren<Component>(true))
            {
                fill_fields(component, component.gameObject, depth);
            }
        }

        // Serialized fields as Unity has them: public or [SerializeField], neither static, readonly nor [NonSerialized].
        // In the engine's own components only missing assets are filled (e.g. an Animation's clip).
        private static void fill_fields(object target, GameObject owner, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    if (engine)
                    {
                        if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                        {
                            f.SetValue(target, blank_object(type, f.Name, depth));
                        }
                    }
                    else if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        f.SetValue(target, blank_value(type, f.Name, owner, depth));
                    }
                }
            }
        }

        private static object blank_value(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(string))
            {
                return "";
            }
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve();
            }
            if (depth >= MAX_FILL_DEPTH)
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return blank_child(type, name, owner, depth + 1);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return blank_object(type, name, depth + 1);
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type))
            {
                object instance = Object.NewInstance(type);
                fill_fields(instance, owner, depth + 1);
                return instance;
            }
            return null;
        }

        // A blank asset: a ScriptableObject with its fields filled, or a plain engine object (texture, clip, material...).
        private static Object blank_object(Type type, string name, int depth)
        {
            if (type.IsAbstract || type == typeof(Object))
            {
                return null;
            }
            Object blank = (Object)Object.NewInstance(type);
            blank.name = name;
            if (blank is ScriptableObject)
            {
                fill_fields(blank, null, depth);
            }
            return blank;
        }

        // A child of the owner (an asset when the owner is one or there is none) holding a blank component of that type.
        // A live child is built inactive so that its Awake comes after the fill, as after Unity's deserializer.
        private static object blank_child(Type type, string name, GameObject owner, int depth)
        {
            Type concrete = type == typeof(Collider) ? typeof(SphereCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type;
            if (concrete.IsAbstract)
            {
                return null;
            }
            bool asset = owner == null || owner.m_asset;
            GameObject child = new GameObject(name, asset);
            child.SetActive(false);
            if (owner != null)
            {
                child.transform.SetParent(owner.transform, false);
            }
            Component component = type == typeof(GameObject) || type == typeof(Transform) ? null : child.AddComponent(concrete);
            fill(child, depth);
            child.SetActive(true);
            if (type == typeof(GameObject))
            {
                return child;
            }
            return component == null ? (object)child.transform : component;
        }
    }
}
