// Stand-in for Unity's UnityEngine.GameObject: components, active state with the Awake/OnEnable/OnDisable messages
// it causes, component search, Find and SendMessage. AllGameObjects lists the live (non-asset) objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_active_self = true;
        [NonSerialized] internal bool m_asset;
        [NonSerialized] internal bool m_dont_destroy_on_load;
        [NonSerialized] bool m_dying;
        [NonSerialized] Transform m_transform;

        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only layers 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in its Tag Manager.
        /// </summary>
        public string tag { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, PlayerLoop.BuildingAssets) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            tag = "Untagged";
            m_transform = new Transform();
            m_transform.m_game_object = this;
            m_components.Add(m_transform);
            m_asset = asset;
            if (!asset) s_all.Add(this);
        }

        public static IEnumerable<GameObject> AllGameObjects { get { return s_all.ToArray(); } }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active_self; } }
        public bool activeInHierarchy
        {
            get { return m_active_self && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_active_self == value) return;
            bool before = activeInHierarchy;
            m_active_self = value;
            if (!m_asset && before != activeInHierarchy) Propagate(!before);
        }

        internal void Propagate(bool active)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (m_destroyed || activeInHierarchy != active) return;
                if (c.m_destroyed) continue;
                if (active) c.EngineActivate(); else c.EngineDeactivate();
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_active_self && !child.m_destroyed) child.gameObject.Propagate(active);
            }
        }

        internal void MakeLive()
        {
            m_asset = false;
            s_all.Add(this);
            foreach (Component c in m_components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) PlayerLoop.s_behaviours.Add(mb);
            }
            foreach (Transform child in m_transform.m_children) child.gameObject.MakeLive();
        }

        internal void DestroyTree()
        {
            if (m_dying) return;
            m_dying = true;
            if (!m_asset && activeInHierarchy) CallDown(0);
            if (!m_asset) CallDown(1);
            Transform parent = m_transform.m_parent;
            if (parent != null) parent.m_children.Remove(m_transform);
            m_transform.m_parent = null;
            Retire();
        }

        void CallDown(int what)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_destroyed) continue;
                if (what == 0) c.EngineDeactivate(); else c.EngineDestroy();
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (what == 1 || child.gameObject.m_active_self) child.gameObject.CallDown(what);
            }
        }

        void Retire()
        {
            m_destroyed = true;
            s_all.Remove(this);
            foreach (Component c in m_components)
            {
                c.m_destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) PlayerLoop.s_behaviours.Remove(mb);
            }
            foreach (Transform child in m_transform.m_children) child.gameObject.Retire();
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            Component c = (Component)NewInstance(componentType);
            c.m_game_object = this;
            m_components.Add(c);
            if (!m_asset)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) PlayerLoop.s_behaviours.Add(mb);
                if (activeInHierarchy) c.EngineActivate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components) if (c is T && !c.m_destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components) if (c is T && !c.m_destroyed) found.Add((T)(object)c);
            return found.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add(c);
            return found.ToArray();
        }

        internal void Collect(Type type, bool includeInactive, bool first, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    found.Add(c);
                    if (first) return;
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.Collect(type, includeInactive, first, found);
                if (first && found.Count > 0) return;
            }
        }

        static T[] Cast<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
            return result;
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, false, true, found);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, false, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, false, found);
            return Cast<T>(found);
        }

        /// <summary>
        /// This stub searches the object and its parents whether or not they are active; Unity's
        /// GetComponentInParent without includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }


        // ---- find and messages ----

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in s_all)
            {
                if (go.m_destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!name.StartsWith("/") || t.m_parent == null)) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_destroyed && mb.Send(methodName, value)) found = true;
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

    }
}
