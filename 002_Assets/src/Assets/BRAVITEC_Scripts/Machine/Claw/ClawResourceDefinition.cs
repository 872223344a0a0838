/*
 * Describes one claw type by its id, its utility value, a widget resource id, two material arrays
 * and the resource id of its claw prefab; request_claw_logic turns that prefab into a live claw.
 */
using UnityEngine;

public class ClawResourceDefinition : MonoBehaviour, IUtilityObject
{
    /// <summary>
    /// Explicit interface implementation, so Utility is only reachable through an IUtilityObject
    /// reference.
    /// </summary>
    float IUtilityObject.Utility
    {
        get { return m_utility; }
    }

    public string UniqueID
    {
        get { return m_unique_id; }
    }

    public ResourceID WidgetID
    {
        get { return m_widget_id; }
    }

    public Material[] MaterialsPrimary
    {
        get { return m_materials_primary; }
    }

    public Material[] MaterialsSecondary
    {
        get { return m_materials_secondary; }
    }

    [SerializeField]
    private float m_utility;
    [SerializeField]
    private string m_unique_id;
    [SerializeField]
    private ResourceID m_resource_id;
    [SerializeField]
    private ResourceID m_widget_id;
    [SerializeField]
    private Material[] m_materials_primary;
    [SerializeField]
    private Material[] m_materials_secondary;

    public ClawLogic request_claw_logic()
    {
        // Returns null when the prefab fails to load or its instance has no ClawLogic on the root
        // object.
        GameObject resource_asset = ResourceManager.load_prefab(m_resource_id);
        if (resource_asset != null)
        {
            GameObject resource = Instantiate(resource_asset) as GameObject;
            ClawLogic claw_logic = resource.GetComponent<ClawLogic>();
            if (claw_logic != null)
            {
                return claw_logic;
            }
        }

        return null;
    }
}
