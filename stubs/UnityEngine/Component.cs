// Stand-in for Unity's UnityEngine.Component: the part of a GameObject; forwards searches and messages to it.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_game_object;

        /// <summary>
        /// None of these members checks m_destroyed, so after DestroyComponent they still reach the
        /// old GameObject, whereas Unity throws MissingReferenceException on a destroyed component.
        /// </summary>
        public GameObject gameObject { get { return m_game_object; } }
        public Transform transform { get { return m_game_object.transform; } }
        public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
        public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }
        /// <summary>
        /// Compares strings only, so a tag never defined in the project just gives false; Unity
        /// reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) { return m_game_object.tag == tag; }

        public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
        public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
        public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_game_object.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return m_game_object.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_game_object.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_game_object.SendMessage(methodName, value, options); }

        // Engine hooks: the object became active in the hierarchy, became inactive, or is being destroyed.
        internal virtual void EngineActivate() { }
        internal virtual void EngineDeactivate() { }
        internal virtual void EngineDestroy() { }

        internal void DestroyComponent()
        {
            if (m_destroyed) return;
            if (!m_game_object.m_asset && m_game_object.activeInHierarchy) EngineDeactivate();
            if (!m_game_object.m_asset) EngineDestroy();
            m_game_object.m_components.Remove(this);
            m_destroyed = true;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null) PlayerLoop.s_behaviours.Remove(mb);
        }
    }
}
