/*
 * Hosts one 3D object as a child under this transform. It replaces any previous children, moves
 * the new object onto the interface layer and spins it about the Y axis each frame.
 */
using UnityEngine;

public class WidgetIcon3D : MonoBehaviour
{
	public float RotationSpeed
	{
		get
		{
			return m_rotation_speed;
		}
		set
		{
			m_rotation_speed = value;
		}
	}

	public void init(GameObject obj)
	{
		clear();
		if (!(obj == null))
		{
			GameHelper.add_child_to_parent(obj.transform, m_transform, false);
			NGUITools.SetLayer(obj, LayerDefinitions.Interface);
			SpriteRenderer[] componentsInChildren = obj.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer spriteRenderer in componentsInChildren)
			{
				// Each renderer moves down by the renderer count plus one, so with three renderers
				// every sortingOrder drops by 4.
				spriteRenderer.sortingOrder -= componentsInChildren.Length + 1;
			}
		}
	}

	public void clear()
	{
		if (m_transform == null)
		{
			m_transform = base.transform;
		}
		foreach (Transform item in m_transform)
		{
			Object.Destroy(item.gameObject);
		}
	}

	private void Update()
	{
		if (!(m_transform == null) && m_rotation_speed != 0f)
		{
			// The rotation is applied in degrees per frame and is not scaled by frame time.
			m_transform.Rotate(0f, m_rotation_speed, 0f);
		}
	}

	[SerializeField]
	private float m_rotation_speed;

	private Transform m_transform;
}
