/*
 * Serializable wrapper around an integer id that ResourceRecords maps to a Resources path.
 */
using System;
using UnityEngine;
using System.Diagnostics;

[Serializable]
public class ResourceID
{
	#region Member Data

	[SerializeField] private int                    m_id;

	#endregion

	#region Interface

	/// <summary>
	/// Returns a new instance on each call, with ID 0.
	/// </summary>
	public static ResourceID None { get { return new ResourceID(); } }

	public ResourceID()
	{
	}

	public ResourceID(ResourceID source)
	{
		if (source == null)
		{
			return;
		}

		this.m_id = source.ID;
	}

	public int ID
	{
		get
		{
			return m_id;
		}
	}

	/// <summary>
	/// Calls are removed from builds that define neither DEBUG nor UNITY_EDITOR.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_set(int resource_id)
	{
		m_id = resource_id;
	}

	#endregion
}
