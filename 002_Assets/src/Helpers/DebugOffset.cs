/*
 * Adds a serialized offset to the local position once, in debug builds only.
 */
using UnityEngine;

public class DebugOffset : MonoBehaviour
{
	[SerializeField] private Vector3 m_offset = MathHelper.VECTOR3_ZERO;

	void Awake()
	{
		if(Debug.isDebugBuild)
		{
			transform.localPosition += m_offset;
		}
	}
}
