// Stand-in for Unity's Bounds: an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        /// <summary>
        /// Read-only here, while Unity's center, extents, size, min and max have setters; SetMinMax
        /// is the only way to change a box.
        /// </summary>
        public Vector3 center { get { return m_center; } }
        public Vector3 extents { get { return m_extents; } }
        public Vector3 size { get { return m_extents * 2f; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_extents = (max - min) * 0.5f;
            m_center = min + m_extents;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 a = min, b = max;
            return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 a = min, b = max, c = other.min, d = other.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        // The square of the distance from the point to the nearest point of the box (0 inside).
        public float SqrDistance(Vector3 point)
        {
            Vector3 a = min, b = max;
            float dx = Mathf.Max(Mathf.Max(a.x - point.x, 0f), point.x - b.x);
            float dy = Mathf.Max(Mathf.Max(a.y - point.y, 0f), point.y - b.y);
            float dz = Mathf.Max(Mathf.Max(a.z - point.z, 0f), point.z - b.z);
            return dx * dx + dy * dy + dz * dz;
        }
    }
}
