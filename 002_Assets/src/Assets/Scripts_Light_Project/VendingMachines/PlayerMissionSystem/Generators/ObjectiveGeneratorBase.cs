/*
 * Abstract base for objective generators. It holds the inspector-set id, skip cost, cooldown and
 * utility, and keeps a cooldown counter and last completion date in SaveSystem under keys built
 * from the unique id. init stores the game conditions and subscribes to mission completion, so it
 * has to run before IsGeneratorActive is read. Subclasses supply ObjectiveType and generate.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ObjectiveGeneratorBase : IUtilityObject
{
	[SerializeField] protected PlayerResourceChangeData m_base_skip_cost;
	[SerializeField] protected string m_unique_id;
	[SerializeField] private int m_cooldown = 1;
	[SerializeField] private float m_utility;

	private GameConditionBase[] m_game_conditions;
	
	public abstract Type ObjectiveType { get; }

	float IUtilityObject.Utility { get { return m_utility; } }
	
	public virtual bool IsGeneratorActive
	{
		get
		{
			// Every attached condition must pass and the saved cooldown counter must be zero; an
			// empty condition array leaves only the cooldown test.
			for (int i = 0; i < m_game_conditions.Length; ++i)
				if (!m_game_conditions[i].evaluate())
					return false;
			return CooldownCounter == 0;
		}
	}

	public int Cooldown { get { return m_cooldown; } }
	public string UniqueID { get { return m_unique_id; } }
	public DateTime LastCompleteDate { get { return SaveSystem.get_date(get_last_complete_date_save_key(), default(DateTime)); } set { SaveSystem.set_date(get_last_complete_date_save_key(), value); } }
	/// <summary>
	/// Negative writes are stored as 0, so decrementing past zero leaves the counter at 0 instead
	/// of going below.
	/// </summary>
	public int CooldownCounter { get { return SaveSystem.get_int(get_cooldown_counter_save_key(), 0); } set { SaveSystem.set_int(get_cooldown_counter_save_key(), Mathf.Max(value, 0)); } }
	
	public void init(GameConditionBase[] game_conditions)
	{
		m_game_conditions = game_conditions;
		Mission.on_mission_complete_event += on_mission_complete_listener;
	}
	
	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		if (mission.UniqueGeneratorID != UniqueID)
			return;

		// Also runs for force-skipped missions, since force_skipped is not checked.
		LastCompleteDate = NetworkTime.ProjectedDate;
	}

	public abstract ObjectiveBase generate();

	/// <summary>
	/// Both keys depend only on UniqueID, so generators sharing an id share the saved cooldown
	/// counter and completion date.
	/// </summary>
	private string get_last_complete_date_save_key() { return "ObjectiveGenerator[" + UniqueID + "]::LastComplete"; }
	private string get_cooldown_counter_save_key() { return "ObjectiveGenerator[" + UniqueID + "]::CooldownCounter"; }
}
