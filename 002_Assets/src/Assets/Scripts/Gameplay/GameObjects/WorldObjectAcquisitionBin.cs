/*
 * Passes any WorldObject whose collider enters this trigger to the WorldObjectFactory singleton's
 * acquire method.
 */
using UnityEngine;

public class WorldObjectAcquisitionBin : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
        WorldObject world_object = other.GetComponent<WorldObject>();
        
        if (world_object != null)
        {
			MonoBehaviourSingleton<WorldObjectFactory>.Instance.acquire(world_object);
		}
	}
}
