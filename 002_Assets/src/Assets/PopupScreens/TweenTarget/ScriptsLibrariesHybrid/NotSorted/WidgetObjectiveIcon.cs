/*
 * Shows the icon for one objective. populate hides every direct child of this object, then turns
 * on the child kept for the objective's runtime type, and for some kinds also swaps the sprites
 * under it. The change_sprite overloads all end in the string/atlas overload, which pushes an icon
 * name and atlas into every WidgetIcon2D under the given object. Loot and prize lines on the
 * machine currently in play show their own icon from that machine's atlas. Items on another
 * machine fall back to that machine's icon from the 16-bit atlas.
 */
using UnityEngine;
using System.Linq;

public class WidgetObjectiveIcon : MonoBehaviour 
{
    [SerializeField] GameObject m_any_capsule;
    [SerializeField] GameObject m_any_capsule_boost;
    [SerializeField] GameObject m_any_capsule_resource;
    [SerializeField] GameObject m_any_loot;
    [SerializeField] GameObject m_any_loot_from_prize_line;
    [SerializeField] GameObject m_any_loot_with_any_boost;
    [SerializeField] GameObject m_any_prize;
    [SerializeField] GameObject m_any_prize_line_bonus_level;
    [SerializeField] GameObject m_boost_limit;
    [SerializeField] GameObject m_loot;
    [SerializeField] GameObject m_machine_complete;
    [SerializeField] GameObject m_machine_unlock;
    [SerializeField] GameObject m_player_level;
    [SerializeField] GameObject m_prize_line_bonus_level;
    [SerializeField] GameObject m_prize_wheel_spin;
    [SerializeField] GameObject m_resource;
    [SerializeField] GameObject m_sell_any_prize;
	[SerializeField] GameObject m_claw;

	/// <summary>
	/// The type checks run in order and only the first match acts, so if one listed objective type
	/// derives from another, the earlier branch wins. An objective that matches no branch leaves
	/// every child hidden.
	/// </summary>
	public void populate(ObjectiveBase objective)
    {
        // Clearing all children first means a reused widget never shows the previous objective's
        // icon next to the new one.
        foreach (Transform child in this.transform)
        {
            NGUITools.SetActive(child, false);
        }

        if (objective is ObjectiveResource)
        {
            NGUITools.SetActive(m_resource, true);

            // Only the child whose name equals the resource type's enum name stays on, so these
            // children must be named after PlayerResourceType values.
            foreach (Transform child in m_resource.transform)
            {
                NGUITools.SetActive(child, child.name == (objective as ObjectiveResource).ResourceType.ToString());
            }
        }
        else if (objective is ObjectiveLoot)
        {
            NGUITools.SetActive(m_loot, true);

            change_sprite(m_loot, GameHelperPC2.get_loot((objective as ObjectiveLoot).LootID));
        }
        else if (objective is ObjectiveAnyPrize)
        {
            NGUITools.SetActive(m_any_prize, true);
        }
        else if (objective is ObjectiveAnyLoot)
        {
            NGUITools.SetActive(m_any_loot, true);
        }
        else if (objective is ObjectiveLootTag)
        {
            // Loot-tag objectives reuse the prize-line icon object, and the LootTag overload below
            // decides which sprite it gets.
            NGUITools.SetActive(m_any_loot_from_prize_line, true);

            change_sprite(m_any_loot_from_prize_line, (objective as ObjectiveLootTag).LootTag);
        }
        else if (objective is ObjectiveAnyCapsule)
        {
            NGUITools.SetActive(m_any_capsule, true);
        }
        else if (objective is ObjectiveAnyCapsuleResource)
        {
            NGUITools.SetActive(m_any_capsule_resource, true);
        }
        else if (objective is ObjectiveAnyCapsuleBoost)
        {
            NGUITools.SetActive(m_any_capsule_boost, true);
        }
        else if (objective is ObjectiveAnyLootFromPrizeLine)
        {
            NGUITools.SetActive(m_any_loot_from_prize_line, true);

            change_sprite(m_any_loot_from_prize_line, MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line((objective as ObjectiveAnyLootFromPrizeLine).MachineType, (objective as ObjectiveAnyLootFromPrizeLine).PrizeLineType));
        }
        else if (objective is ObjectiveAnyLootWithAnyBoost)
        {
            NGUITools.SetActive(m_any_loot_with_any_boost, true);
        }
        else if (objective is ObjectiveBoostLimit)
        {
            NGUITools.SetActive(m_boost_limit, true);
        }
        else if (objective is ObjectivePlayerLevel)
        {
            NGUITools.SetActive(m_player_level, true);
        }
        else if (objective is ObjectiveMachineUnlock)
        {
            NGUITools.SetActive(m_machine_unlock, true);

            change_sprite(m_machine_unlock, (objective as ObjectiveMachineUnlock).MachineType);
        }
        else if (objective is ObjectiveMachineComplete)
        {
            NGUITools.SetActive(m_machine_complete, true);

            change_sprite(m_machine_complete, (objective as ObjectiveMachineComplete).MachineType);
        }
        else if (objective is ObjectivePrizeLineBonusLevel)
        {
            NGUITools.SetActive(m_prize_line_bonus_level, true);

            change_sprite(m_prize_line_bonus_level, MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line((objective as ObjectivePrizeLineBonusLevel).MachineType, (objective as ObjectivePrizeLineBonusLevel).PrizeLineType));
        }
        else if (objective is ObjectiveAnyPrizeLineBonusLevel)
        {
            NGUITools.SetActive(m_any_prize_line_bonus_level, true);
        }
        else if (objective is ObjectivePrizeWheelSpin)
        {
            NGUITools.SetActive(m_prize_wheel_spin, true);
        }
        else if (objective is ObjectiveSellAnyPrize)
        {
            NGUITools.SetActive(m_sell_any_prize, true);
        }
		else if (objective is ObjectiveAnyClaw || objective is ObjectiveClawProc)
		{
			NGUITools.SetActive(m_claw, true);
		}
    }

    /// <summary>
    /// A null parent or loot leaves the sprites as they were.
    /// </summary>
    void change_sprite(GameObject parent, LootBase loot)
    {
        if (parent == null || loot == null)
        {
            return;
        }
        
        if (loot.MachineType == MachineManager.CurrentMachineType)
        {
            change_sprite(parent, loot.IconName, MonoBehaviourSingleton<UIManager>.Instance.get_atlas(loot.MachineType));
        }
        else
        {
            change_sprite(parent, loot.MachineType);
        }
    }

    /// <summary>
    /// The sprites stay untouched on LootTag.None, on a missing or empty tagged-prize list, or when
    /// no tagged prize sits on an unlocked machine.
    /// </summary>
    void change_sprite(GameObject parent, LootTag tag)
    {
        if (parent == null || tag == LootTag.None)
        {
            return;
        }
        
        var prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes_tagged(tag);
        
        if (prizes == null || prizes.Count == 0)
        {
            return;
        }
        
        // A prize on the current machine takes priority, and its prize line's current icon is
        // drawn from that machine's atlas.
        var current_machine = prizes.FirstOrDefault(x => x.MachineType == MachineManager.CurrentMachineType);
        
        if (current_machine != null)
        {
            var prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_current_prize_line(current_machine.PrizeLineType);

            change_sprite(parent, prize_line.IconName, MonoBehaviourSingleton<UIManager>.Instance.get_atlas(prize_line.MachineType));
        }
        else
        {
            // Otherwise the unlocked machine with the highest UnlockLevel is chosen. With tagged
            // prizes on machines unlocked at levels 5 and 12, plus a locked one at 20, the
            // level-12 machine's icon is shown. The strict less-than keeps the first machine seen
            // when levels tie.
            var machine_types = prizes.Select(x => x.MachineType);
            Machine highest_machine = null;

            foreach (var machine_type in machine_types)
            {
                var machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(machine_type);

                if (!machine.Unlocked)
                {
                    continue;
                }

                if (highest_machine == null || (highest_machine.UnlockLevel < machine.UnlockLevel))
                {
                    highest_machine = machine;
                }
            }

            if (highest_machine == null)
            {
                return;
            }

            change_sprite(parent, highest_machine.MachineType);
        }
    }
    
    void change_sprite(GameObject parent, PrizeLine prize_line)
    {
        if (parent == null || prize_line == null)
        {
            return;
        }
        
        if (prize_line.MachineType == MachineManager.CurrentMachineType)
        {
            change_sprite(parent, prize_line.IconName, MonoBehaviourSingleton<UIManager>.Instance.get_atlas(prize_line.MachineType));
        }
        else
        {
            change_sprite(parent, prize_line.MachineType);
        }
    }

    /// <summary>
    /// This is the fallback for items that belong to a machine other than the current one. An
    /// unknown machine type leaves the sprites unchanged.
    /// </summary>
    void change_sprite(GameObject parent, MachineType machine_type)
    {
        if (parent == null)
        {
            return;
        }

        var machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(machine_type);

        if (machine == null)
        {
            return;
        }

        change_sprite(parent, machine.IconName, MonoBehaviourSingleton<UIManager>.Instance.Atlas16Bit);
    }

    void change_sprite(GameObject parent, string icon_name, UIAtlas atlas)
    {
        // Passing true includes icons under inactive children, so those are updated too.
        var icons = parent.GetComponentsInChildren<WidgetIcon2D>(true);
        foreach (var icon in icons)
        {
            icon.change_sprite(icon_name, atlas);
        }
    }
}
