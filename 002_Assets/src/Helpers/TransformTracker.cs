/*
 * Each frame places this object at the UI-camera point over its Target's screen position, and
 * deactivates the object once Target is null.
 */
using UnityEngine;

public class TransformTracker : MonoBehaviour
{
	public Transform Transform{get;private set;}

	public Transform Target{get;set;}

	void Update()
	{
		if(Target == null)
		{
			NGUITools.SetActive(this.gameObject, false);
			return;
		}

		Vector3 position = Main.Camera.WorldToScreenPoint(Target.position);

		// The cast to Vector2 drops z, so the object ends at z 0.
		Transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(position);
	}

	void Awake()
	{
		Transform = transform;
	}
}
