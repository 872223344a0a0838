// Stand-in for Unity 4's component shortcuts (rigidbody, collider, animation) on Component and GameObject.
namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody rigidbody { get { return m_game_object.GetComponent<Rigidbody>(); } }
        public Collider collider { get { return m_game_object.GetComponent<Collider>(); } }
        public Animation animation { get { return m_game_object.GetComponent<Animation>(); } }
    }

    public sealed partial class GameObject
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
    }
}
