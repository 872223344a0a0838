/*
 * Computes claw sell values and upgrade costs, applies a claw's chosen materials to its renderers,
 * and rolls brand-new claws from values tuned in the inspector. Sell value and upgrade cost come
 * from the same per-level cost curve. A new claw is built in this order: pick a definition, roll a
 * total point-limit budget from the current machine's limits plus a bonus, choose an attribute
 * count from that budget, then spend the budget on per-attribute limits and then on points. Awake
 * must run first, because it registers the singleton and sorts the machine limits that generation
 * relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawHelper : MonoBehaviourSingleton<ClawHelper>
{
	private const string MATERIAL_PRIMARY = "Base";
	private const string MATERIAL_SECONDARY = "Tint";

	[SerializeField]
	private int m_appraisal_value_min;
	[SerializeField]
	private float m_appraisal_level_modifier;
	[SerializeField]
	private float m_appraisal_level_limit_modifier;
	[SerializeField]
	private int m_appraisal_ceiling_multiple;
	[SerializeField]
	private float m_slot_generation_exponent_bias = 1f;
	[SerializeField]
	private int m_num_attributes_max;
	[SerializeField]
	private int m_num_attributes_min;
	[SerializeField]
	private int m_attribute_points_per_level;
	[SerializeField]
	private int m_attribute_point_min;
	[SerializeField]
	private int m_attribute_point_limit_min;
	[SerializeField]
	private int m_attribute_point_limit_max;
	[SerializeField]
	private List<GenerationMachineLimit> m_generation_machine_limits;
	[SerializeField]
	private float m_generation_total_attribute_point_limit_exponent_bias;
	[SerializeField]
	private float m_generation_total_attribute_points_min_multiplier;
	[SerializeField]
	private float m_generation_total_attribute_points_max_multiplier;
	[SerializeField]
	private float m_generation_total_attribute_points_exponent_bias;
	[SerializeField]
	private int m_generation_attribute_min_growth_potential;
	[SerializeField]
	private int m_slot_point_cost;

	public int AttributePointsPerLevel
	{
		get
		{
			return m_attribute_points_per_level;
		}
	}

	public int AttributePointLimitMax
	{
		get
		{
			return m_attribute_point_limit_max;
		}
	}

	/// <summary>
	/// Adds up the upgrade cost of each step from level 0 to LevelLimit-1, and keeps the running
	/// sum at i == Level as the cost already paid. For example, with costs 10, 20 and 30,
	/// LevelLimit 3 and Level 2, the paid sum is 30 and the remaining sum is 30. The price weights
	/// these two parts separately, rounds up to the ceiling multiple and never goes below
	/// m_appraisal_value_min. If Level is outside 1..LevelLimit, the paid part stays 0.
	/// </summary>
	public PlayerResourceChangeData get_sell_value(ClawSaveData data)
	{
		int upgrade_cost_sum_current_level = 0;
		int upgrade_cost_sum_total = 0;
		
		for (int i = 1; i <= data.LevelLimit; i++)
		{
			upgrade_cost_sum_total += get_upgrade_cost(i - 1).ChangeAmount;
			
			if (data.Level == i)
			{
				upgrade_cost_sum_current_level = upgrade_cost_sum_total;
			}
		}
		
		int value = Mathf.Max(MathHelper.ceil_to_multiple(upgrade_cost_sum_current_level * m_appraisal_level_modifier + m_appraisal_level_limit_modifier * (upgrade_cost_sum_total - upgrade_cost_sum_current_level), m_appraisal_ceiling_multiple), m_appraisal_value_min);
		
		return new PlayerResourceChangeData(PlayerResourceType.CurrencyPrimary, value);
	}

	public PlayerResourceChangeData get_upgrade_cost(ClawSaveData data)
	{
		return get_upgrade_cost(data.Level);
	}

	/// <summary>
	/// Cost is base + level^exponent * multiplier, rounded up to a multiple, with all values read
	/// from ABVariables. The level index counts from 0, so get_sell_value passes i - 1 for the i-th
	/// step.
	/// </summary>
	public PlayerResourceChangeData get_upgrade_cost(int level)
	{
		int value = MathHelper.ceil_to_multiple(ABVariables.CLAW_UPGRADE_BASE_COST.Value + Mathf.Pow(level, ABVariables.CLAW_UPGRADE_LEVEL_EXPONENT.Value) * ABVariables.CLAW_UPGRADE_LEVEL_MULTIPLIER.Value, ABVariables.CLAW_UPGRADE_CEILING_MULTIPLE.Value);
		
		return new PlayerResourceChangeData(PlayerResourceType.CurrencyPrimary, value);
	}

	/// <summary>
	/// Replaces each slot whose material name contains "Base" or "Tint" with the claw's chosen
	/// material. "Base" is checked first, so a name containing both gets the primary material. If a
	/// saved index is out of range, that slot is left unchanged.
	/// </summary>
	public void apply_materials(MeshRenderer[] meshes, ClawResourceDefinition claw_definition, ClawSaveData save_data)
	{
		foreach (MeshRenderer mesh in meshes)
		{
			Material[] materials = mesh.sharedMaterials;
			for (int j = 0; j < mesh.sharedMaterials.Length; j++)
			{
				if (mesh.sharedMaterials[j].name.Contains(MATERIAL_PRIMARY) && GameHelper.is_index_valid(claw_definition.MaterialsPrimary, save_data.MaterialIndexPrimary))
				{
					materials[j] = claw_definition.MaterialsPrimary[save_data.MaterialIndexPrimary];
				}
				else if (mesh.sharedMaterials[j].name.Contains(MATERIAL_SECONDARY) && GameHelper.is_index_valid(claw_definition.MaterialsSecondary, save_data.MaterialIndexSecondary))
				{
					materials[j] = claw_definition.MaterialsSecondary[save_data.MaterialIndexSecondary];
				}
			}
			// The edited array is only applied to the renderer when it is assigned back here.
			mesh.sharedMaterials = materials;
		}
	}

	public ClawSaveData generate_new_claw_save_data()
	{
		ClawResourceDefinition claw_definition = MonoBehaviourSingleton<ClawManager>.Instance.get_random_resource_definition();
		if (claw_definition == null)
		{
			return null;
		}
		
		ClawSaveData data = new ClawSaveData();
		data.ResourceDefinitionID = claw_definition.UniqueID;
		
		data.MaterialIndexPrimary = UnityEngine.Random.Range(0, claw_definition.MaterialsPrimary.Length);
		data.MaterialIndexSecondary = UnityEngine.Random.Range(0, claw_definition.MaterialsSecondary.Length);
		
		BonusRangeValue machine_bonus = MonoBehaviourSingleton<BonusManager>.Instance.get_range_bonus(PrizeLineBonusType.ImprovedClawFind);
		GenerationMachineLimit machine_limit = get_machine_limit();
		int attribute_point_limit_total_generation_min = machine_limit.AttributePointLimitMin + machine_bonus.Min;
		int attribute_point_limit_total_generation_max = machine_limit.AttributePointLimitMax + machine_bonus.Max;
		// Budget = min + ceil(r^bias * (max - min)), where r is in [0,1]. A bias above 1 skews
		// rolls toward min. For example, min 10, max 20, r 0.5 and bias 2 give 10 + ceil(2.5) =
		// 13.
		int total_attribute_point_limit = attribute_point_limit_total_generation_min + Mathf.CeilToInt(Mathf.Pow(UnityEngine.Random.value, m_generation_total_attribute_point_limit_exponent_bias) * (attribute_point_limit_total_generation_max - attribute_point_limit_total_generation_min));
		
		int num_attributes = get_num_attributes(total_attribute_point_limit);
		
		// Populate the claw with unique random attributes
		List<ClawBonusBase> utilities = new List<ClawBonusBase>(MonoBehaviourSingleton<BonusManager>.Instance.ClawBonuses.FindAll(x => x.Utility > 0));
		List<ClawBonusBase> attributes = new List<ClawBonusBase>(num_attributes);
		
		// Removing each pick from the pool keeps the attributes unique.
		for (int i = 0; i < num_attributes; i++)
		{
			ClawBonusBase attribute = UtilityHelper.get_random_object(utilities);
			attributes.Add(attribute);
			utilities.Remove(attribute);
		}
		
		int total_starting_point_limit_sum = num_attributes * m_attribute_point_limit_min;
		
		foreach (ClawBonusBase attribute in attributes)
		{
			ClawAttribute claw_attribute = data.add_attribute(attribute.ClawBonusType);
			claw_attribute.Points = m_attribute_point_min;
			claw_attribute.PointLimit = m_attribute_point_limit_min;
		}
		
		// Whatever budget is left after the starting limits, and after one slot cost per attribute
		// beyond the first, raises limits one step at a time on random attributes still below the
		// max. When no attribute can grow, the step is dropped, and the loop still ends because
		// overflow always decreases.
		int overflow = total_attribute_point_limit - total_starting_point_limit_sum;
		overflow -= (num_attributes - 1) * m_slot_point_cost;
		
		while (overflow > 0)
		{
			ClawAttribute growable_point_limit = GameHelper.get_random_entry(data.Attributes.FindAll(x => x.PointLimit < m_attribute_point_limit_max));
			if (growable_point_limit != null)
			{
				growable_point_limit.PointLimit++;
			}
			overflow--;
		}
		
		int total_points_current_generated = num_attributes * m_attribute_point_min;
		// The target total of points is a multiplier rolled between the min and max multipliers,
		// skewed by the bias, times the budget, minus the points already given, then floored.
		// Points only go to attributes with more headroom than
		// m_generation_attribute_min_growth_potential; points that cannot be placed are dropped.
		int point_overflow_total = Mathf.FloorToInt((m_generation_total_attribute_points_min_multiplier + Mathf.Pow(UnityEngine.Random.value, m_generation_total_attribute_points_exponent_bias) * (m_generation_total_attribute_points_max_multiplier - m_generation_total_attribute_points_min_multiplier)) * total_attribute_point_limit - total_points_current_generated);
		
		while (point_overflow_total > 0)
		{
			ClawAttribute growable_point = GameHelper.get_random_entry(data.Attributes.FindAll(x => x.PointLimit - x.Points > m_generation_attribute_min_growth_potential));
			if (growable_point != null)
			{
				growable_point.Points++;
			}
			point_overflow_total--;
		}
		
		// The name depends on the claw's level limit, because generators are filtered by
		// level-limit range.
		data.DisplayName = MonoBehaviourSingleton<ClawInventory>.Instance.generate_claw_name(data.LevelLimit);
		
		return data;
	}

	/// <summary>
	/// min grows by one for each full max-size slot, plus slot cost, that the budget exceeds. max
	/// is how many min-size slots fit after the first one, using integer division. For example,
	/// with limits 2 and 5, slot cost 1, budget 12 and counts 1 to 4: min becomes 3 and max is
	/// min(1 + 10/3, 4) = 4, so the result is 3 or 4.
	/// </summary>
	private int get_num_attributes(int total_attribute_point_limit)
	{
		int min = m_num_attributes_min;
		int total_attribute_point_limit_remaining = total_attribute_point_limit;
		while (total_attribute_point_limit_remaining > m_attribute_point_limit_max && min < m_num_attributes_max)
		{
			min++;
			total_attribute_point_limit_remaining -= m_attribute_point_limit_max + m_slot_point_cost;
		}
		
		int max = Mathf.Min(1 + Mathf.FloorToInt((total_attribute_point_limit - m_attribute_point_limit_min) / (m_attribute_point_limit_min + m_slot_point_cost)), m_num_attributes_max);
		
		float gen = Mathf.Pow(UnityEngine.Random.value, m_slot_generation_exponent_bias);
		return Mathf.RoundToInt(gen * (max - min)) + min;
	}

	/// <summary>
	/// Falls back to the first entry when no machine type matches, which after Awake's sort is the
	/// lowest machine type.
	/// </summary>
	private GenerationMachineLimit get_machine_limit()
	{
		MachineType machine_type = MachineManager.CurrentMachine.MachineType;
		
		foreach (GenerationMachineLimit machine_limit in m_generation_machine_limits)
		{
			if (machine_limit.MachineType == machine_type)
			{
				return machine_limit;
			}
		}
		
		return m_generation_machine_limits[0];
	}

	private void Awake()
	{
		MonoBehaviourSingleton<ClawHelper>.Instance = this;
		
		m_generation_machine_limits.Sort((x, y) => x.MachineType.CompareTo(y.MachineType));
	}

	/// <summary>
	/// Bounds for the total point-limit budget on one machine type, set in the inspector.
	/// </summary>
	[Serializable]
	private class GenerationMachineLimit
	{
		[SerializeField]
		private MachineType m_machine_type;
		[SerializeField]
		private int m_attribute_points_limit_min;
		[SerializeField]
		private int m_attribute_points_limit_max;

		public MachineType MachineType
		{
			get
			{
				return m_machine_type;
			}
		}

		public int AttributePointLimitMin
		{
			get
			{
				return m_attribute_points_limit_min;
			}
		}

		public int AttributePointLimitMax
		{
			get
			{
				return m_attribute_points_limit_max;
			}
		}
	}
}
