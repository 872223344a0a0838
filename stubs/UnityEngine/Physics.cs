// Stand-in for Unity's physics (Physics, Rigidbody, Collider, SphereCollider, CapsuleCollider, CharacterJoint,
// ForceMode) without a simulation: forces change a body's velocity through its mass (accelerations whatever the mass),
// bodies that are not kinematic move by their velocity each fixed step and fall by gravity until the bottom of their
// bounds lies in a collider that is not a trigger (no other contacts), a joint holds its connected body at the joint's
// position, and trigger messages are sent when the bounds of enabled colliders start or stop overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's modes exist here; Unity also has Impulse and VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; private set; }
        public Vector3 direction { get; private set; }
    }

    /// <summary>
    /// Only the collider is filled in; Unity's hit also gives the point, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        private static readonly List<Collider> s_colliders = new List<Collider>();
        private static readonly List<CharacterJoint> s_joints = new List<CharacterJoint>();
        private static Dictionary<long, Collider[]> s_overlaps = new Dictionary<long, Collider[]>();

        static Physics()
        {
            PlayerLoop.FixedStep += fixed_step;
        }

        internal static void add(Collider collider) { s_colliders.Add(collider); }
        internal static void add(Rigidbody body) { s_bodies.Add(body); }
        internal static void add(CharacterJoint joint) { s_joints.Add(joint); }

        // Unity 4's OverlapSphere also tests the colliders' bounds only.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in live_colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.bounds.SqrDistance(position) <= radius * radius)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        // The nearest collider whose bounds the ray enters (the slab test on the box).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in live_colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds bounds = collider.bounds;
                float enter = 0f, leave = float.MaxValue;
                for (int axis = 0; axis < 3 && enter <= leave; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis], lo = bounds.min[axis], hi = bounds.max[axis];
                    if (Mathf.Abs(d) < 1E-08f)
                    {
                        if (o < lo || o > hi)
                        {
                            leave = -1f;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    leave = Mathf.Min(leave, Mathf.Max(t1, t2));
                }
                // enter starts at zero, so a ray whose origin lies inside the bounds hits that
                // collider at distance zero; Unity's raycast does not detect colliders that
                // contain the origin.
                if (enter <= leave && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        private static List<Collider> live_colliders()
        {
            s_colliders.RemoveAll(x => x == null);
            return s_colliders.FindAll(x => x.enabled && !x.gameObject.m_asset && x.gameObject.activeInHierarchy);
        }

        private static void fixed_step()
        {
            s_bodies.RemoveAll(x => x == null);
            List<Collider> colliders = live_colliders();
            foreach (Rigidbody body in s_bodies.ToArray())
            {
                if (body != null && !body.gameObject.m_asset && body.gameObject.activeInHierarchy)
                {
                    body.move(Time.fixedDeltaTime, s_joints.Exists(x => x != null && x.connectedBody == body) || rests(body, colliders));
                }
            }
            s_joints.RemoveAll(x => x == null);
            foreach (CharacterJoint joint in s_joints)
            {
                Rigidbody body = joint.connectedBody;
                if (body != null && !body.isKinematic && !joint.gameObject.m_asset && joint.gameObject.activeInHierarchy)
                {
                    // The body is moved onto the joint's position each step and its rotation is
                    // left alone; Unity's joint instead constrains the body at its anchor within
                    // swing and twist limits, through the simulation.
                    body.position = joint.transform.position;
                }
            }
            check_triggers();
        }

        // The bottom of the body's bounds lies in a collider of another body or of none that is not a trigger.
        private static bool rests(Rigidbody body, List<Collider> colliders)
        {
            Collider own = body.GetComponent<Collider>();
            if (own == null)
            {
                return false;
            }
            Bounds bounds = own.bounds;
            Vector3 bottom = new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
            return colliders.Exists(x => !x.isTrigger && x.bounds.Contains(bottom) && x.attachedRigidbody != body);
        }

        // As in Unity, a pair sends trigger messages when one of the two is a trigger and one has a rigidbody.
        private static void check_triggers()
        {
            List<Collider> colliders = live_colliders();
            Bounds[] bounds = new Bounds[colliders.Count];
            bool[] has_body = new bool[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bounds[i] = colliders[i].bounds;
                has_body[i] = colliders[i].attachedRigidbody != null;
            }
            Dictionary<long, Collider[]> overlaps = new Dictionary<long, Collider[]>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (has_body[i] || has_body[j]) && bounds[i].Intersects(bounds[j]))
                    {
                        Collider[] pair = a.GetInstanceID() < b.GetInstanceID() ? new Collider[] { a, b } : new Collider[] { b, a };
                        long key = ((long)pair[0].GetInstanceID() << 32) | (uint)pair[1].GetInstanceID();
                        overlaps[key] = pair;
                        if (!s_overlaps.ContainsKey(key))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            List<Collider[]> exited = new List<Collider[]>();
            foreach (KeyValuePair<long, Collider[]> old in s_overlaps)
            {
                if (!overlaps.ContainsKey(old.Key))
                {
                    exited.Add(old.Value);
                }
            }
            s_overlaps = overlaps;
            foreach (Collider[] pair in exited)
            {
                send_pair("OnTriggerExit", pair);
            }
            // Only enter and exit are sent; Unity also sends OnTriggerStay each fixed step while a
            // pair stays overlapping.
            foreach (Collider[] pair in entered)
            {
                send_pair("OnTriggerEnter", pair);
            }
        }

        // A collider that was destroyed, disabled or deactivated leaves without a message, as in Unity.
        private static void send_pair(string message, Collider[] pair)
        {
            for (int i = 0; i < 2; i++)
            {
                Collider self = pair[i], other = pair[1 - i];
                if (self != null && other != null && self.enabled && other.enabled && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
                {
                    self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        private bool m_is_kinematic;
        private float m_mass = 1f;
        private float m_drag;
        private Vector3 m_center_of_mass;
        [NonSerialized] private Vector3 m_velocity;
        [NonSerialized] private Vector3 m_angular_velocity;
        [NonSerialized] private bool m_sleeping;

        public Rigidbody() { Physics.add(this); }

        public bool isKinematic { get { return m_is_kinematic; } set { m_is_kinematic = value; } }
        public float mass { get { return m_mass; } set { m_mass = value; } }
        public float drag { get { return m_drag; } set { m_drag = value; } }
        public Vector3 centerOfMass { get { return m_center_of_mass; } set { m_center_of_mass = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public Vector3 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; m_sleeping = false; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            m_angular_velocity += change(torque, mode);
            m_sleeping = false;
        }

        // Over a fixed step, an acceleration whatever the mass, a force through the mass (which here also stands for the inertia).
        private Vector3 change(Vector3 value, ForceMode mode)
        {
            return value * Time.fixedDeltaTime / (mode == ForceMode.Acceleration ? 1f : m_mass);
        }

        /// <summary>
        /// Bodies sleep here only when told to; Unity also puts a body to sleep by itself once it
        /// has come to rest.
        /// </summary>
        public void Sleep() { m_sleeping = true; }
        public void WakeUp() { m_sleeping = false; }
        public bool IsSleeping() { return m_sleeping; }

        internal void move(float delta_time, bool held_up)
        {
            if (m_is_kinematic || m_sleeping)
            {
                return;
            }
            if (!held_up)
            {
                // Gravity is fixed at 9.81 downward and applies to every body that is not
                // kinematic; Unity reads it from Physics.gravity and skips bodies whose useGravity
                // is off.
                m_velocity += new Vector3(0f, -9.81f, 0f) * delta_time;
            }
            else if (m_velocity.y < 0f)
            {
                m_velocity.y = 0f;
            }
            float damping = Mathf.Clamp01(1f - m_drag * delta_time);
            m_velocity *= damping;
            transform.position += m_velocity * delta_time;
            float angle = m_angular_velocity.magnitude * delta_time * Mathf.Rad2Deg;
            if (angle > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angle, m_angular_velocity.normalized) * transform.rotation;
            }
        }
    }

    public abstract class Collider : Component
    {
        private bool m_enabled = true;
        private bool m_is_trigger;

        protected Collider() { Physics.add(this); }

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get { return m_is_trigger; } set { m_is_trigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }

        // The world bounds of a local box: its eight corners through the transform.
        protected Bounds box_bounds(Vector3 center, Vector3 size)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                Vector3 world = transform.TransformPoint(corner);
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
            Bounds result = new Bounds();
            result.SetMinMax(min, max);
            return result;
        }
    }

    public class SphereCollider : Collider
    {
        private Vector3 m_center;
        private float m_radius = 0.5f;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float r = m_radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
                return new Bounds(transform.TransformPoint(m_center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        private Vector3 m_center;
        private float m_radius = 0.5f;
        private float m_height = 2f;
        private int m_direction = 1;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }
        public float height { get { return m_height; } set { m_height = value; } }
        public int direction { get { return m_direction; } set { m_direction = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_radius, m_radius, m_radius) * 2f;
                size[m_direction] = Mathf.Max(m_height, m_radius * 2f);
                return box_bounds(m_center, size);
            }
        }
    }

    public class CharacterJoint : Component
    {
        private Rigidbody m_connected_body;

        public CharacterJoint() { Physics.add(this); }

        public Rigidbody connectedBody { get { return m_connected_body; } set { m_connected_body = value; } }
    }
}
