/*
 * Fans the children out in a ring, in the editor only. It keeps the first child as a template,
 * deletes the rest and makes m_count-1 clones. Each child is then named, reset and rotated around
 * Z by an equal share of 360 degrees. If a layer name is given, its collider moves to that layer.
 */
using UnityEngine;

public class RadialLayout : MonoBehaviour
{
	[Range(4, 90)]
	[SerializeField] private int m_count;
	[SerializeField] private string m_prefix;
	[SerializeField] private string m_collision_layer;
	[SerializeField] private bool m_clockwise;

	private Transform m_transform;

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void editor_refresh()
	{
		if(m_transform == null)
		{
			m_transform = transform;
		}

		// Always removes index 1, once for each child after the first, leaving only the template.
		for(int i = m_transform.childCount, j = 1; j < i; j ++)
		{
			DestroyImmediate(m_transform.GetChild(1).gameObject);
		}

		for(int i = 1; i < m_count; i ++)
		{
			GameHelper.clone(m_transform.GetChild(0));
		}

		for(int i = 0; i < m_count; i ++)
		{
			Transform transform = m_transform.GetChild(i).transform;

			transform.name = m_prefix + i.ToString("00");
			transform.localPosition = MathHelper.VECTOR3_ZERO;
			transform.localScale = MathHelper.VECTOR3_ONE;
			transform.rotation = MathHelper.QUATERNION_IDENTITY;

			// Example: with 8 children, child 3 turns 135 degrees, or -135 when clockwise.
			transform.Rotate(0, 0, ((i * 360.0f / m_transform.childCount) * (m_clockwise ? -1 : 1)));

			if(string.IsNullOrEmpty(m_collision_layer)) continue;
			
			Collider collider = transform.GetComponentInChildren< Collider >();

			if(collider != null)
			{
				collider.gameObject.layer = LayerMask.NameToLayer(m_collision_layer);
			}
		}
	}
}
