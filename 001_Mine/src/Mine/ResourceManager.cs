/*
 * Loads assets from Resources by turning a ResourceID into a path through ResourceRecords. It also
 * schedules Resources.UnloadUnusedAssets on the component instance registered in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    #region Static Member Data

	private static ResourceManager		s_instance = null;

    #endregion

    #region Static Interface
	
	public static GameObject load_prefab(ResourceID resource_id)
	{
		return load<GameObject>(resource_id);
	}

	public static T load<T>(ResourceID resource_id) where T : class
	{
		string path = ResourceRecords.Instance.get_path(resource_id);
		
		if (string.IsNullOrEmpty(path) == true)
		{
			// Returns null when no path is recorded for the id, which includes a null id.
			return null;
		}
		
		// If the asset is missing or is not of type T, the cast gives null instead of throwing.
		T resource = Resources.Load(path) as T;
        
		return resource;
	}

	public static void unload_unused_assets_next_frame()
	{
		// Stopping first means several calls within one frame leave only one pending unload.
		s_instance.StopAllCoroutines();
        s_instance.StartCoroutine(ResourceManager.unload_unused_assets_next_frame_coroutine());
    }
    
    #endregion
    
    #region Coroutines
    
    private static IEnumerator unload_unused_assets_next_frame_coroutine()
    {
        // Waiting for the end of the frame makes the unload run after that frame's work.
        yield return new WaitForEndOfFrame();    
        Resources.UnloadUnusedAssets();
    }
    
    #endregion

#region Unity

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The most recent Awake wins, and the static unload calls depend on an instance having
		// awakened.
		s_instance = this;
	}

#endregion
}
