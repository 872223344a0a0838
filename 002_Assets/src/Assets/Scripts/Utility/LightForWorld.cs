/*
 * Wraps the attached light so world code can change its colour and intensity, and later restore
 * the values captured by cache().
 */
using UnityEngine;

/// <summary>
/// Changes the light's stats based on world.
/// </summary>
public class LightForWorld : MonoBehaviourSingleton<LightForWorld>
{
    [SerializeField]
    [HideInInspector]
    private Light m_light = null;
    [SerializeField]
    [HideInInspector]
    private float m_default_intensity = 0.0f;
    [SerializeField]
    [HideInInspector]
    private Color m_default_color = new Color();

    public Color Color { get { return m_light.color; } set { m_light.color = value; } }
    public float Intensity { get { return m_light.intensity; } set { m_light.intensity = value; } }
    
    /// <summary>
    /// Call this before revert, because revert restores whatever was last captured; it also finds
    /// the Light component on first use.
    /// </summary>
    public void cache()
    {
        if (m_light == null)
        {
            m_light = GetComponent<Light>();
        }
        
        m_default_color = m_light.color;
        m_default_intensity = m_light.intensity;
    }

    public void revert()
    {
        m_light.color = m_default_color;
        m_light.intensity = m_default_intensity;
    }

    private void Awake()
    {
        MonoBehaviourSingleton<LightForWorld>.Instance = this;
    }
}
