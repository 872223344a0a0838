// Stand-in for Unity's UnityEngine.MonoBehaviour: messages found by reflection (any access level, inherited too),
// the lifecycle state PlayerLoop drives, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_live_enabled;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_methods.TryGetValue(type, out methods)) s_methods[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (methods.TryGetValue(name, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                }
            }
            methods[name] = found;
            return found;
        }

        // Calls the message if the class has it (logging its exception as Unity does); false if it has none.
        internal bool Send(string message, object arg)
        {
            MethodInfo m = FindMethod(GetType(), message);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { arg != null || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
            }
            try
            {
                IEnumerator routine = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
                if (routine != null) StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal override void EngineActivate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Send("Awake", null);
                if (m_destroyed || !m_game_object.activeInHierarchy) return;
            }
            if (m_enabled && !m_live_enabled)
            {
                m_live_enabled = true;
                Send("OnEnable", null);
            }
        }

        internal override void EngineDeactivate()
        {
            if (m_live_enabled)
            {
                m_live_enabled = false;
                Send("OnDisable", null);
            }
            StopAllCoroutines();
        }

        internal override void EngineDestroy()
        {
            StopAllCoroutines();
            if (m_awoken) Send("OnDestroy", null);
        }

        internal override void EngineEnabledChanged()
        {
            if (m_enabled && m_awoken && !m_live_enabled)
            {
                m_live_enabled = true;
                Send("OnEnable", null);
            }
            else if (!m_enabled && m_live_enabled)
            {
                m_live_enabled = false;
                Send("OnDisable", null);
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_destroyed || m_game_object.m_asset || !m_game_object.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, null);
            PlayerLoop.s_routines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.m_method = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in PlayerLoop.s_routines) if (c.m_owner == this && c.m_root == routine) c.m_done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this) routine.m_done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in PlayerLoop.s_routines) if (c.m_owner == this && c.m_method == methodName) c.m_done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.s_routines) if (c.m_owner == this) c.m_done = true;
        }

    }
}
