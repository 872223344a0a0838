using UnityEngine;
using System;
using System.Collections.Generic;

// Manages the rewards for user leveling up
public class LevelRewardManager : MonoBehaviourSingleton<LevelRewardManager>
{
	#region Constants
	const int INITIAL_OFFSET = -2; // skips the reserved levels 0 and 1
	#endregion

	#region Fields
	[SerializeField] RewardLevelResource[] m_looping_level_rewards;
	List<RewardLevelUnlock> m_unlock_rewards = new List<RewardLevelUnlock>();
	#endregion
	
	#region Public Methods
	public void on_setup()
	{
		// machines
		foreach(var machine in MachineManager.Instance.Machines)
		{
			if(machine.MachineType == MachineType.Tutorial) // not a real machine
			{
				continue;
			}

			m_unlock_rewards.Add(new RewardLevelUnlockMachine(machine));	
		}

		// capsules
		foreach(var capsule in CapsuleManager.Instance.CapsuleLocks)
		{
			m_unlock_rewards.Add(new RewardLevelUnlockCapsule(capsule));	
		}

		// mission awards
		foreach(var mission in MissionManager.Instance.Slots)
		{
			m_unlock_rewards.Add(new RewardLevelUnlockMissionSlot(mission));	
		}

		// sort
		m_unlock_rewards.Sort( (x, y) => x.UnlockLevel.CompareTo(y.UnlockLevel));
	}

	public RewardBase get_reward(int level)
	{
		// no rewards for tutorial level
		if(level <= 1)
		{
			return null;
		}

		// determine if a unlockable reward occurs on this level
		int reserved_offset = INITIAL_OFFSET;
		foreach(var unlock in m_unlock_rewards)
		{
			if(unlock.UnlockLevel <= 1) // no levels below or equal to 1
			{
				continue;
			}

			if(unlock.UnlockLevel == level)
			{
				return unlock;
			}
			else if(unlock.UnlockLevel < level)
			{
				reserved_offset--; // unlock slots don't count towards the standard rewards
			}
			else
			{
				break; // no necessity testing the rest of the array
			}
		}

		// fall back to a generic standard reward
		return m_looping_level_rewards[(level + reserved_offset) % m_looping_level_rewards.Length];
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		MonoBehaviourSingleton<LevelRewardManager>.Instance = this;
	}
	#endregion
}
