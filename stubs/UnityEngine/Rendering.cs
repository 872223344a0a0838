// Stand-in for Unity's rendering types (Material, Shader, Texture, Texture2D, Renderer, MeshRenderer, MeshFilter,
// SpriteRenderer, LineRenderer, Light): plain state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        private Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Starts at 2000 whatever the shader is; Unity reports the queue the shader declares until
        /// renderQueue is set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            return m_floats.TryGetValue(propertyName, out value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        private Material[] m_materials = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[0];

        public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
    }

    public class Light : Behaviour
    {
        private Color m_color = Color.white;
        private float m_intensity = 1f;

        public Color color { get { return m_color; } set { m_color = value; } }
        public float intensity { get { return m_intensity; } set { m_intensity = value; } }
    }
}
