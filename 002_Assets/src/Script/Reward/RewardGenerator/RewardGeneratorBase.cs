/*
 * Abstract base for serializable reward generators. It holds an id and a utility weight, offers a
 * shared scaled-amount formula, and saves and loads only the utility.
 */
using System;
using UnityEngine;

// Springboard point for generating various sorts of rewards
[Serializable]
public abstract class RewardGeneratorBase : IUtilityObject
{
	#region Fields
	[SerializeField] protected string m_unique_id;
	[SerializeField] float m_utility;
	[SerializeField] float m_utility_sliding_factor;
	#endregion

	#region Properties
	public float Utility 
	{ 
		get { return m_utility; }
	}

	public string UniqueID
	{
		get { return m_unique_id; }
	}
	#endregion

	#region Public Methods
	// Generates a reward based on this generators specific parameters
	public abstract RewardBase generate(float difficulty_rating = 1);

	/// <summary>
	/// Amount = (base + level^level_exponent * multiplier * (1 + (rand^value_exponent - 0.5) *
	/// range)) * difficulty, then passed to ceil_to_multiple. Example: base 10, level 4, exponent
	/// 1, multiplier 5, rand 0.5 with value exponent 1 gives a factor of 1 and 10 + 20 = 30, which
	/// stays 30 with a multiple of 10. A range of 0.4 moves the factor between 0.8 and 1.2.
	/// </summary>
	public static int get_scaled_amount(ScalingRewardData data)
	{
		return MathHelper.ceil_to_multiple(
			(data.base_value + Mathf.Pow(MonoBehaviourSingleton<Player>.Instance.Level, data.level_exponent) * data.level_multipilier * (1f + (Mathf.Pow(UnityEngine.Random.value, data.value_exponent) - 0.5f) * data.value_range))
			* data.difficulty_rating, data.ceiling_multiple);
	}

	// slides the utility of this generator down when true, up when false
	public void slide_utility(bool down)
	{
		// Uses whichever of the factor and its inverse is below 1 to slide down and the other to
		// slide up. With a factor of 2 or 0.5, down halves the utility and up doubles it; a factor
		// of 1 leaves it unchanged.
		m_utility *= down ? Mathf.Min(m_utility_sliding_factor, 1f / m_utility_sliding_factor) : Mathf.Max(m_utility_sliding_factor, 1f / m_utility_sliding_factor);
	}
	#endregion

	#region SaveSystem
	/// <summary>
	/// Only the utility is saved; the id and the sliding factor come from serialized data.
	/// </summary>
	public void save(string save_key)
	{
		SaveSystem.set_float(get_utility_save_key(save_key), m_utility);
	}

	public void load(string save_key)
	{
		m_utility = SaveSystem.get_float(get_utility_save_key(save_key), m_utility);
	}

	string get_utility_save_key(string save_key)
	{
		return save_key + "Utility";
	}
	#endregion
}
