/*
 * Sets a rigidbody's drag to a configured value for a number of seconds, then restores the
 * previous drag and removes this component.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class TemporaryDragEffect : MonoBehaviour
{
	[Serializable]
	public class Options
	{
		[SerializeField]
		public float Drag = 0.0f;
		
		[SerializeField]
		public float DragDuration = 0.0f;
	}
	
	private Rigidbody m_rigidbody = null;
	
	public void play(Options config)
	{
		m_rigidbody = rigidbody;
		StartCoroutine(drag_coroutine(config));
	}
	
	private IEnumerator drag_coroutine(Options config)
	{
		float original_drag = m_rigidbody.drag;
		m_rigidbody.drag = config.Drag;
		
		yield return new WaitForSeconds(config.DragDuration);
		
		m_rigidbody.drag = original_drag;
		
		// Only this component is destroyed, and the GameObject and rigidbody stay.
		Destroy(this);
	}
}
