/*
 * A singleton ScriptableObject loaded from Resources that holds serialized entries of id, path and
 * file extension. During play, the first Instance access copies the list into a dictionary for
 * lookups. Outside play mode, lookups scan the list directly, so edits to the entries show up
 * immediately. An unknown id returns null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ResourceRecords : ScriptableObject
{
	#region Constants

	private const string 				ASSET_FILE_NAME = "ResourceRecords";
		
	#endregion
	
	#region Member Data

	private static ResourceRecords 			s_instance = null;

	[SerializeField] private List<ResourceMetaData>  m_resources;

	private Dictionary<int, string>			m_resource_dictionary = new Dictionary<int, string>();
	
	#endregion

	#region Interface

	public static ResourceRecords Instance
	{
		get
		{
			if (s_instance == null)
			{
				// The asset is loaded once and cached; if it is missing, an error is logged, null
				// is returned, and the next access tries again.
				s_instance = Resources.Load(ResourceRecords.ASSET_FILE_NAME) as ResourceRecords;
				
				if (s_instance == null)
				{
					Debug.LogError("ResourceRecords.asset does not exists!");
				}
				else if (Application.isPlaying)
				{
					// The dictionary is built only when the asset is loaded during play.
					s_instance.init();
				}
			}
			return s_instance;
		}
	}

	public string get_path(ResourceID resource_id)
	{
		if (resource_id == null)
		{
			return null;
		}
		return this.get_path(resource_id.ID);
	}

	public string get_path(int id)
	{
		if (Application.isPlaying)
		{
			string path;
			if (m_resource_dictionary.TryGetValue(id, out path))
			{
				return path;
			}
		}
		else
		{
			// A linear scan that returns the first entry with a matching id.
			ResourceMetaData meta_data = m_resources.FirstOrDefault(r => r.ID == id);
			if (meta_data != null)
			{
				return meta_data.Path;
			}
		}
		
		return null;
	}
	
	#endregion

	#region Internal

	private void init()
	{	
		foreach (ResourceMetaData meta_data in m_resources)
		{
			// Assigning through the indexer lets a duplicate id overwrite the earlier path, so in
			// play mode the last entry wins while the scan above returns the first.
			m_resource_dictionary[meta_data.ID] = meta_data.Path;
		}
	}

	#endregion

	#region Internal Classes

	[System.Serializable]
	private class ResourceMetaData
	{
		[SerializeField] private string 				m_path;
		[SerializeField] private string 				m_file_extension;
		[SerializeField] private int						m_id;

		#region Interface

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="path">Path.</param>
		/// <param name="file_extension">File extension.</param>
		public ResourceMetaData(int id, string path, string file_extension)
		{
			// ID's setter is private, so it is set only by this constructor or by serialization;
			// FileExtension is stored but not used by the lookups here.
			this.ID = id;
			this.Path = path;
			this.FileExtension = file_extension;
		}

		public string Path
		{
			get
			{
				return m_path;
			}			
			set
			{
				m_path = value;
			}
		}
		
		public string FileExtension
		{
			get
			{
				return m_file_extension;
			}
			set
			{
				m_file_extension = value;
			}
		}

		public int ID
		{
			get
			{
				return m_id;
			}		
			private set
			{
				m_id = value;
			}
		}

		#endregion
	}

	#endregion
}
