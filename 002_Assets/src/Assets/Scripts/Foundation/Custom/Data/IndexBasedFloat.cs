using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Data container that wraps a table of float values keyed by an integer index.
/// </summary>
public class IndexBasedFloat : MonoBehaviour
{
	/// <summary>
	/// Get the value of the table at the specified index.
	/// </summary>
	public float get_value(int index)
	{
		float value = 0.0F;

		m_table.TryGetValue(index, out value);

		return value;
	}

	/// <summary>
	/// Setup the float table with the defined values.
	/// </summary>
	public void setup()
	{
		// Sort the list of multiplier definitions.
		m_multiplier_definitions.Sort(
			(DefinitionMultiplier x, DefinitionMultiplier y) => 
			{
				return x.Start.CompareTo(y.Start);
			}
		);

		// Build the table with the manual value definitions.
		m_table = new Dictionary<int, float>();

		foreach (DefinitionManual definition in m_manual_definitions)
		{
			if (m_table.ContainsKey(definition.Index))
			{
				continue;
			}

			m_table[definition.Index] = definition.Value;
		}

		// Build the table with the multiplier value definitions.
		foreach (DefinitionMultiplier definition in m_multiplier_definitions)
		{
			for (int index = definition.Start; index <= definition.End; ++index)
			{
				// Don't overwrite values that are already defined.
				if (m_table.ContainsKey(index))
				{
					continue;
				}

				float last_value = 0.0F;


				if (!m_table.TryGetValue(index - 1, out last_value))
				{
					continue;
				}

				m_table[index] = last_value * definition.Multiplier;
			}
		}
	}

	/// <summary>
	/// Sets up local variables and settings.
	/// </summary>
	private void Awake()
	{
		setup();
	}

	/// <summary>
	/// Manual value definition class.
	/// </summary>
	[System.Serializable]
	private class DefinitionManual
	{
		public int Index { get { return m_index; } }
		public float Value { get { return m_value; } }

		[SerializeField]
		private int m_index = 0;
		[SerializeField]
		private float m_value = 0.0F;
	}

	/// <summary>
	/// Multiplier value definition class.
	/// </summary>
	[System.Serializable]
	private class DefinitionMultiplier
	{
		public int Start { get { return m_start; } }
		public int End { get { return m_end; } }
		public float Multiplier { get { return m_multiplier; } }

		[SerializeField]
		private int m_start = 0;
		[SerializeField]
		private int m_end = 0;
		[SerializeField]
		private float m_multiplier = 0.0F;
	}

	[SerializeField]
	private List<DefinitionManual> m_manual_definitions = null;

	[SerializeField]
	private List<DefinitionMultiplier> m_multiplier_definitions = null;

	private Dictionary<int, float> m_table = null;
}
