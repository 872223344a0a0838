// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_game_object != null && !m_game_object.m_asset && m_game_object.activeInHierarchy) EngineEnabledChanged();
            }
        }

        internal virtual void EngineEnabledChanged() { }
    }
}
