/*
 * Keeps the machines found under this object, ordered by unlock level, and the logic object of the
 * machine in play. Awake overwrites the unlock levels of five machine types from ABVariables, then
 * sorts the list ascending. The lookups rely on that order, and most of them skip Gallery entries.
 * set_current_machine swaps the live logic object and raises on_machine_set_event on every
 * accepted call. It raises on_machine_changed_event only when the type actually changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MachineManager : MonoBehaviourSingleton<MachineManager>
{
	public static event Action<MachineType, MachineType> on_machine_changed_event;
	public static event Action<MachineType> on_machine_set_event;
	
	private Transform m_transform;
	private List<Machine> m_machines;
	private MachineLogic m_current_machine;
	
	/// <summary>
	/// Reads through the singleton Instance, so it works only after Awake has assigned it.
	/// </summary>
	public static MachineLogic CurrentLogic
	{
		get
		{
			return MonoBehaviourSingleton<MachineManager>.Instance.m_current_machine;
		}
		
		private set
		{
			MonoBehaviourSingleton<MachineManager>.Instance.m_current_machine = value;
		}
	}
	
	public static Machine CurrentMachine
	{
		get
		{
			if (CurrentLogic == null)
			{
				return null;
			}
			
			return CurrentLogic.MachineReference;
		}
	}
	
	public static MachineType CurrentMachineType
	{
		get
		{
			if (CurrentMachine == null)
			{
				return MachineType.Invalid;
			}
			
			return CurrentMachine.MachineType;
		}
	}
	
	public int NumMachinesUnlocked
	{
		get
		{
			return Machines.FindAll(x => x.Unlocked).Count;
		}
	}
	
	public List<Machine> Machines
	{
		get
		{
			return m_machines;
		}
		
		private set
		{
			m_machines = value;
		}
	}
	
	public bool is_machine_unlock_imminent()
	{
		foreach (Machine machine in Machines)
		{
			// An unlock is imminent when a locked machine unlocks at the next level. For example,
			// UnlockLevel 6 with the player at level 5.
			if (!machine.Unlocked && machine.UnlockLevel - 1 == Player.Instance.Level)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Walks the sorted list and stops at the first machine above the level, or at a Gallery entry.
	/// It returns the last machine passed, or null if the first one fails. For example, levels 1, 3
	/// and 7 with level 5 return the level-3 machine.
	/// </summary>
	public Machine get_max_unlocked_machine(int level)
	{
		Machine max_unlocked_machine = null;
		foreach(Machine machine in Machines)
		{
			if (machine.UnlockLevel <= level && machine.MachineType != MachineType.Gallery)
			{
				max_unlocked_machine = machine;
			}
			else
			{
				break;
			}
		}

		return max_unlocked_machine;
	}
	
	public Machine get_next_machine(MachineType type)
	{
		Machine machine = get_machine(type);
		if (machine != null)
		{
			int index = Machines.IndexOf(machine);
			// The next machine must exist and must not be Gallery.
			if (index >= 0 && index < Machines.Count - 1 && Machines[index + 1].MachineType != MachineType.Gallery)
			{
				return Machines[index + 1];
			}
		}
		
		return null;
	}
	
	public Machine get_previous_machine(Machine machine)
	{
		if (machine == null)
		{
			return null;
		}
		
		int index = Machines.IndexOf(machine);
		// Returns null for the first machine or one not in the list. Unlike get_next_machine, it
		// does not skip Gallery.
		if (index <= 0)
		{
			return null;
		}
		
		return Machines[index - 1];
	}
	
	public Machine get_previous_machine(MachineType machine_type)
	{
		return get_previous_machine(get_machine(machine_type));
	}
	
	public Machine get_machine(MachineType type)
	{
		// Gallery is never returned, so set_current_machine ignores it.
		if (type == MachineType.Gallery)
		{
			return null;
		}
		
		foreach(Machine machine in Machines)
		{
			if (machine.MachineType == type)
			{
				return machine;
			}
		}
		
		return null;
	}
	
	public Machine get_max_unlocked_machine()
	{
		// Scans from the end of the sorted list, so the highest-unlock-level unlocked machine is
		// found first.
		for (int i = Machines.Count - 1; i >= 0; i--)
		{
			if (Machines[i].MachineType == MachineType.Gallery)
			{
				continue;
			}
			
			if (Machines[i].Unlocked)
			{
				return Machines[i];
			}
		}
		
		return null;
	}
	
	public void set_current_machine(MachineType machine_type)
	{
		Machine machine_reference = get_machine(machine_type);
		if (machine_reference == null)
		{
			return;
		}

		if (!machine_reference.Unlocked)
		{
			return;
		}
		
		machine_reference.check_default_save_data();
		
		MachineType previous_machine_type = CurrentMachineType;
		// The logic object is rebuilt only for a different type. Selecting the same type again
		// still raises on_machine_set_event.
		if (machine_type != CurrentMachineType)
		{		
			// Destroy old machine if it exists
			if (CurrentLogic != null)
			{
				// Unity's Destroy takes effect later, at the end of the frame.
				Destroy(CurrentLogic.gameObject);
			}
			
			// Create new machine game object
			CurrentLogic = machine_reference.get_machine_logic();
			CurrentLogic.transform.parent = m_transform;
			
			// Unload unused assets from previous machine
			ResourceManager.unload_unused_assets_next_frame();
		}

		if (on_machine_set_event != null)
		{
			on_machine_set_event(machine_type);
		}

		// previous_machine_type was captured before the swap, so listeners receive both the old
		// and the new type.
		if (previous_machine_type != CurrentMachineType && on_machine_changed_event != null)
		{
			on_machine_changed_event(previous_machine_type, CurrentMachineType);
		}
	}
	
	private void Awake()
	{
		Instance = this;
		
		m_transform = transform;
		Machines = new List<Machine>(GetComponentsInChildren<Machine>());
		foreach (Machine machine in Machines)
		{
			// Machine types not listed here keep their serialized UnlockLevel.
			switch (machine.MachineType)
			{
			case MachineType.Boardwalk:
				machine.UnlockLevel = ABVariables.MACHINE_BOARDWALK_UNLOCK_LEVEL.Value;
				break;
			case MachineType.DeepSea:
				machine.UnlockLevel = ABVariables.MACHINE_DEEP_SEA_UNLOCK_LEVEL.Value;
				break;
			case MachineType.LostRuins:
				machine.UnlockLevel = ABVariables.MACHINE_LOST_RUINS_UNLOCK_LEVEL.Value;
				break;
			case MachineType.FantasyLand:
				machine.UnlockLevel = ABVariables.MACHINE_FANTASY_LAND_UNLOCK_LEVEL.Value;
				break;
			case MachineType.StarryNile:
				machine.UnlockLevel = ABVariables.MACHINE_STARRY_NILE_UNLOCK_LEVEL.Value;
				break;
			}
		}
		// The sort runs after the overrides so the order matches the final unlock levels.
		// List.Sort is not stable, so machines with equal levels may come out in any order.
		Machines.Sort(delegate(Machine x, Machine y) 
		{ 
			return x.UnlockLevel.CompareTo(y.UnlockLevel); 
		});
	}
}
