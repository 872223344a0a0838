/*
 * Exposes the arrow's serialized visual GameObject through a read-only property.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	[SerializeField] private GameObject m_visual;

	public GameObject Visual
	{
		get
		{
			return m_visual;
		}
	}
}
