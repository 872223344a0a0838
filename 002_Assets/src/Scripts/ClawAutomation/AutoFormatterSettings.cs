/*
 * Exposes three Inspector-set flags as read-only properties; nothing in this component reads or
 * changes them itself.
 */
using UnityEngine;

public class AutoFormatterSettings : MonoBehaviour 
{
	[SerializeField]
	private bool m_zero_out_z;

	[SerializeField]
	private bool m_scale_to_one;

	[SerializeField]
	private bool m_scale_rounding;

	public bool ZeroOutZ { get { return m_zero_out_z; } }

	public bool ScaleToOne { get { return m_scale_to_one; } }

	public bool ScaleRounding { get { return m_scale_rounding; } }
}
