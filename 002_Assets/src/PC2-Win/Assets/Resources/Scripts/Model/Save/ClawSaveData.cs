/*
 * Stores a saved claw: its identity, display name, two material indices and a list of attributes
 * whose points set its level. Level and LevelLimit add up attribute points or point limits and
 * divide by ClawHelper's points per level. upgrade uses both to decide whether to charge the
 * player and how many points to hand out, then raises the static upgrade event. save and load use
 * keys built from a caller-supplied base key, with each attribute under its own indexed sub-key,
 * so both calls need the same base key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 * Represents a user's Claw
 */

[System.Serializable]
public class ClawSaveData : ISortable, IScrollViewData
{
	#region Member Variables

	[SerializeField]
	private int m_instance_id;

	[SerializeField]
	private string m_resource_definition_id;

	[SerializeField]
	private string m_display_name;

	[SerializeField]
	private int m_material_index_primary;

	[SerializeField]
	private int m_material_index_secondary;

	[SerializeField]
	private List<ClawAttribute> m_attributes = new List<ClawAttribute>();

	#endregion

	#region Constructors

	public ClawSaveData() {}
		
	/*
	 * Copy constructor
	 */
	public ClawSaveData(ClawSaveData data)
	{
		// Viewed is not copied, so a copy starts as not viewed.
		InstanceID = data.InstanceID;
		ResourceDefinitionID = data.ResourceDefinitionID;
		DisplayName = data.DisplayName;
		MaterialIndexPrimary = data.MaterialIndexPrimary;
		MaterialIndexSecondary = data.MaterialIndexSecondary;
		// A new list is made, so adding or removing attributes on the copy leaves the source's
		// list unchanged.
		Attributes = new List<ClawAttribute>(data.Attributes);
	}

	#endregion


	#region Properties

	/// <summary>
	/// Not a serialized field, but save and load persist it under its own key.
	/// </summary>
	public bool Viewed { get; set; }

	public int InstanceID
	{
		get { return m_instance_id; }
		set { m_instance_id = value; }
	}

	public string ResourceDefinitionID
	{
		get { return m_resource_definition_id; }
		set { m_resource_definition_id = value; }
	}

	public string DisplayName
	{
		get { return m_display_name; }
		set { m_display_name = value; }
	}

	public List<ClawAttribute> Attributes
	{
		get 
		{
			return m_attributes;
		}
		private set { m_attributes = value; }
	}

	public string IconName
	{
		get 
		{
			return ResourceDefinitionID;
		}
	}

	/*
	 * The ID of the primary material color to use for this Claw.
	 */
	public int MaterialIndexPrimary
	{
		get { return m_material_index_primary; }
		set { m_material_index_primary = value; }
	}

	/*
	 * The ID of the secondary material color to use for this Claw.
	 */
	public int MaterialIndexSecondary
	{
		get { return m_material_index_secondary; }
		set { m_material_index_secondary = value; }
	}

	/*
	 * The resale value of this Claw.
	 */
	public int SortWeight
	{
		// Sorting uses the sell amount reported by ClawHelper, so sort order follows resale value.
		get { return MonoBehaviourSingleton<ClawHelper>.Instance.get_sell_value(this).ChangeAmount; }
	}

	public string ObjectName
	{
		get { return ToString(); }
	}

	public int Level
	{
		get 
		{
            int num_points = 0;
            foreach (ClawAttribute attribute in Attributes)
            {
                num_points += attribute.Points;
            }
            // Rounds up, so partial progress counts as a level: with 5 points per level, 7 total
            // points gives ceil(1.4) = 2, and no points gives 0.
            return Mathf.CeilToInt((float)num_points / (float)MonoBehaviourSingleton<ClawHelper>.Instance.AttributePointsPerLevel);
        }
	}

	public int LevelLimit
	{
		get
		{
            int num_points = 0;
            foreach (ClawAttribute attribute in Attributes)
            {
                num_points += attribute.PointLimit;
            }
            // Same rounding over the point limits, giving the highest level the attributes allow;
            // upgrade compares Level against it.
            return Mathf.CeilToInt((float)num_points / (float)MonoBehaviourSingleton<ClawHelper>.Instance.AttributePointsPerLevel);
		}
	}

	#endregion

	#region Static Events

	/// <summary>
	/// Raised at the end of a paid upgrade with the claw and the attribute picked for each point,
	/// in pick order.
	/// </summary>
	public static event Action<ClawSaveData, ClawAttribute[]> on_claw_upgraded_event;

	#endregion

	#region Methods

	public void upgrade()
	{
		// A fully upgraded claw returns before any cost is charged.
		if (Level == LevelLimit)
			return;

		// Attempt to remove the resources for the upgrade, return if failed
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(MonoBehaviourSingleton<ClawHelper>.Instance.get_upgrade_cost(this), PlayerResourceSource.ClawAttributeUpgrade))
			return;

		// Determine how many points to upgrade our attributes by
		int num_attributes_to_upgrade = 0;

		// On the last level, only the remaining headroom is granted: with 5 per level and limits
		// summing to 12 (LevelLimit 3), a claw at 9 points (Level 2) gets 3 points, not 5.
		if (Level == LevelLimit - 1)
		{
			// This claw can only be upgraded by one more level, so let's just upgrade it and grant the remaining points
			foreach (ClawAttribute attribute in Attributes)
			{
				num_attributes_to_upgrade += attribute.PointLimit - attribute.Points;
			}
		}
		else
		{
			num_attributes_to_upgrade = MonoBehaviourSingleton<ClawHelper>.Instance.AttributePointsPerLevel;
		}

		ClawAttribute[] upgraded_attributes = new ClawAttribute[num_attributes_to_upgrade];

		int counter = 0;

		while (num_attributes_to_upgrade > 0)
		{
            // Each point goes to an attribute picked by WeightedObjectHelper; the same attribute
            // can be picked more than once.
            ClawAttribute weighted_attribute = WeightedObjectHelper.get_random_object<ClawAttribute>(Attributes);

            if (weighted_attribute != null)
            {
                weighted_attribute.Points++;
                upgraded_attributes[counter++] = weighted_attribute;
            }

            --num_attributes_to_upgrade;
		}

		if (on_claw_upgraded_event != null)
		{
			on_claw_upgraded_event(this, upgraded_attributes);
		}
	}

	public ClawAttribute get_attribute(ClawBonusType type)
	{
		return Attributes.FirstOrDefault((x) => { return x.ClawBonusType == type; });
	}

	public ClawAttribute add_attribute(ClawBonusType type)
	{
		// Reuses an existing attribute of the same type, so this method never adds a second one
		// for a bonus type.
		ClawAttribute attribute = get_attribute(type);

		if (attribute != null)
			return attribute;
		
		attribute = new ClawAttribute(type);
		Attributes.Add(attribute);

		return attribute;
	}

	public void save(string base_key)
	{
		// Each key is the base key plus a fixed suffix, for example base key "Claw5" gives
		// "Claw5InstanceID"; load reads the same keys.
		SaveSystem.set_int(get_instance_id_save_key(base_key), InstanceID);
		SaveSystem.set_string(get_resource_definition_id_save_key(base_key), ResourceDefinitionID);
		SaveSystem.set_string(get_name_save_key(base_key), DisplayName);
		SaveSystem.set_int(get_material_index_primary_save_key(base_key), MaterialIndexPrimary);
		SaveSystem.set_int(get_material_index_secondary_save_key(base_key), MaterialIndexSecondary);
		SaveSystem.set_bool(get_viewed_save_key(base_key), Viewed);
		SaveSystem.set_int(get_num_attributes_save_key(base_key), Attributes.Count);

		// The count is written first so load knows how many indexed attribute keys to read back.
		for (int i = 0; i < Attributes.Count; ++i)
			Attributes[i].save(get_attribute_save_key_base(base_key, i));
	}

	public void load(string base_key)
	{
		InstanceID = SaveSystem.get_int(get_instance_id_save_key(base_key));
		ResourceDefinitionID = SaveSystem.get_string(get_resource_definition_id_save_key(base_key));
		DisplayName = SaveSystem.get_string(get_name_save_key(base_key));
		MaterialIndexPrimary = SaveSystem.get_int(get_material_index_primary_save_key(base_key));
		MaterialIndexSecondary = SaveSystem.get_int(get_material_index_secondary_save_key(base_key));
		Viewed = SaveSystem.get_bool(get_viewed_save_key(base_key));

		// Loaded attributes are appended to the list the object already holds rather than
		// replacing it.
		int num_claw_attributes = SaveSystem.get_int(get_num_attributes_save_key(base_key));

		for (int i = 0; i < num_claw_attributes; ++i)
		{
			ClawAttribute attribute = new ClawAttribute();
			attribute.load(get_attribute_save_key_base(base_key, i));

			// Some saved claws have an attribute with a limit of zero
			if (attribute.PointLimit == 0)
				continue;

			// Skipping zero-limit attributes means the next save writes a smaller count and
			// renumbers the remaining attribute keys from 00.
			Attributes.Add(attribute);
		}
	}

	public override string ToString()
	{
		// InstanceID is padded to three digits: id 7, name Claw and resource R1 give "[007] Claw
		// (R1)", then one line per attribute.
		string description = "[" + InstanceID.ToString("000") + "] " + DisplayName + " (" + ResourceDefinitionID + ")";

		foreach (ClawAttribute attribute in Attributes)
		{
			description += "\n" + attribute.ToString();
		}

		return description;
	}

	#region Save Key Helpers

	private string get_attribute_save_key_base(string base_key, int index)
	{
		// Index is padded to two digits, so index 3 under base "Claw5" gives "Claw5Attribute[03]",
		// which is passed to that attribute's save or load.
		return base_key + "Attribute[" + index.ToString("00") + "]";
	}

	private string get_instance_id_save_key(string base_key)
	{
		return base_key + "InstanceID";
	}

	private string get_resource_definition_id_save_key(string base_key)
	{
		return base_key + "ResourceDefinitionID";
	}

	private string get_num_attributes_save_key(string base_key)
	{
		return base_key + "NumAttributes";
	}

	private string get_name_save_key(string base_key)
	{
		return base_key + "Name";
	}

	private string get_material_index_primary_save_key(string base_key)
	{
		return base_key + "MaterialIndexPrimary";
	}

	private string get_material_index_secondary_save_key(string base_key)
	{
		return base_key + "MaterialIndexSecondary";
	}

	private string get_viewed_save_key(string base_key)
	{
		return base_key + "Viewed";
	}

	#endregion

	#endregion
}
