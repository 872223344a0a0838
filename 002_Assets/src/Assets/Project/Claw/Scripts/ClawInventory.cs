/*
 * Keeps the player's owned claws, tracks the equipped claw by instance id, stores everything
 * through SaveSystem keys and picks names for new claws. Adding, equipping and selling raise
 * static events. Awake must run before load or save, because it creates the list and collects the
 * name generators. Save writes each claw under an index-based key prefix, and load reads the same
 * prefixes back using the stored count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ClawInventory : MonoBehaviourSingleton<ClawInventory>
{
	private const string CLAW_INVENTORY_COUNT_SAVE_KEY = "ClawManager::Inventory::Count";
	private const string LAST_INSTANCE_ID_GENERATED_SAVE_KEY = "ClawManager::Inventory::LastIDGenerated";
	private const string CURRENT_CLAW_OBJECT_INSTANCE_ID_SAVE_KEY = "ClawManager::Inventory::CurrentID";

	[SerializeField]
	private ClawSaveData m_default_claw;

	private List<ClawNameGeneratorBase> m_name_generators;
	private int m_last_claw_instance_id;
	private int m_current_claw_id;

	public static event Action<ClawSaveData, AcquisitionType> on_claw_added_event;
	public static event Action<ClawSaveData> on_claw_sold_event;
	public static event Action<ClawSaveData, ClawSaveData> on_claw_equiped_event;

	public List<ClawSaveData> Claws
	{
		get;
		private set;
	}

	/// <summary>
	/// Looked up by id on every access, so it returns null if the stored id matches no owned claw.
	/// </summary>
	public static ClawSaveData Current
	{
		get
		{
			return MonoBehaviourSingleton<ClawInventory>.Instance.get(MonoBehaviourSingleton<ClawInventory>.Instance.m_current_claw_id);
		}
	}

	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined. It loops over a copy because
	/// sell_claw removes entries from Claws, and the equipped claw is kept.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_sell_inventory()
	{
		ClawSaveData current_claw = Current;
		List<ClawSaveData> claws_clone = new List<ClawSaveData>(Claws);
		
		foreach (ClawSaveData claw in claws_clone)
		{
			if (claw != current_claw)
			{
				sell_claw(claw);
			}
		}
	}

	public ClawSaveData get(int instance_id)
	{
		foreach (ClawSaveData claw in Claws)
		{
			if (claw.InstanceID == instance_id)
			{
				return claw;
			}
		}
		
		return null;
	}

	public void add(ClawSaveData data, AcquisitionType type)
	{
		// Pre-increment means ids start at 1 on a fresh save and are not reused after selling,
		// because the counter is saved.
		data.InstanceID = ++m_last_claw_instance_id;
		
		Claws.Add(data);
		
		if (on_claw_added_event != null)
		{
			on_claw_added_event(data, type);
		}
	}

	public void set_current_claw(ClawSaveData data)
	{
		if (!Claws.Contains(data))
		{
			return;
		}
		
		// The old claw is read before the id changes, so the event receives both the new and the
		// previous claw.
		ClawSaveData claw_old = Current;
		
		data.Viewed = true;
		m_current_claw_id = data.InstanceID;
		
		if (Main.IsWorldSetup && on_claw_equiped_event != null)
		{
			on_claw_equiped_event(data, claw_old);
		}
	}

	public bool sell_claw(ClawSaveData data)
	{
		if (data == null || !Claws.Contains(data))
		{
			return false;
		}
		
		// The sell price is credited before the claw is removed, using that claw's own levels.
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(MonoBehaviourSingleton<ClawHelper>.Instance.get_sell_value(data), PlayerResourceSource.SellClaw);
		
		Claws.Remove(data);
		
		if (on_claw_sold_event != null)
		{
			on_claw_sold_event(data);
		}
		
		return true;
	}

	public void load()
	{
		int count = SaveSystem.get_int(CLAW_INVENTORY_COUNT_SAVE_KEY, 0);
		
		m_last_claw_instance_id = SaveSystem.get_int(LAST_INSTANCE_ID_GENERATED_SAVE_KEY, 0);
		m_current_claw_id = SaveSystem.get_int(CURRENT_CLAW_OBJECT_INSTANCE_ID_SAVE_KEY, 0);
		
		Claws.Clear();
		
		if (count <= 0)
		{
			// With no saved claws, the inventory starts with a copy of the default claw set in the
			// inspector.
			Claws.Add(new ClawSaveData(m_default_claw));
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				ClawSaveData data = new ClawSaveData();
				data.load(get_save_key_base(i));
				Claws.Add(data);
			}
		}
		
		// If the saved current id is not found, for example 0 on a fresh save, the first claw is
		// equipped.
		if (get(m_current_claw_id) == null)
		{
			m_current_claw_id = Claws[0].InstanceID;
		}
		
		m_name_generators.ForEach(x => x.load());
	}

	public void save()
	{
		SaveSystem.set_int(CLAW_INVENTORY_COUNT_SAVE_KEY, Claws.Count);
		
		SaveSystem.set_int(LAST_INSTANCE_ID_GENERATED_SAVE_KEY, m_last_claw_instance_id);
		SaveSystem.set_int(CURRENT_CLAW_OBJECT_INSTANCE_ID_SAVE_KEY, m_current_claw_id);
		
		for (int i = 0; i < Claws.Count; i++)
		{
			Claws[i].save(get_save_key_base(i));
		}
		
		m_name_generators.ForEach(x => x.save());
	}

	public string generate_claw_name(int claw_level_limit)
	{
		List<ClawNameGeneratorBase> viable_generators = m_name_generators.FindAll(x => MathHelper.within_inclusive(claw_level_limit, x.MinimumClawLevelLimit, x.MaximumClawLevelLimit));
		// Every call raises the weight of each generator in range by one before the weighted pick.
		// If no generator is in range, the name is "Null".
		viable_generators.ForEach(x => x.Weight++);
		ClawNameGeneratorBase name_gen = WeightedObjectHelper.get_random_weighted_entry(viable_generators);
		
		if (name_gen == null)
		{
			return "Null";
		}
		
		return name_gen.generate();
	}

	private string get_save_key_base(int index)
	{
		// Pads the index to three digits, so index 7 gives "ClawManager::Inventory[007]::".
		return "ClawManager::Inventory[" + index.ToString("000") + "]::"; 
	}

	private void Awake()
	{
		MonoBehaviourSingleton<ClawInventory>.Instance = this;
		
		Claws = new List<ClawSaveData>();
		
		m_name_generators = new List<ClawNameGeneratorBase>(GetComponentsInChildren<ClawNameGeneratorBase>());
	}
}
