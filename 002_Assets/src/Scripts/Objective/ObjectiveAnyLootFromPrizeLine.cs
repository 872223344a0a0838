/*
 * Counts loot whose unique ID belongs to a prize on one machine's prize line. The machine and line
 * types are saved alongside the base acquisition data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectiveAnyLootFromPrizeLine : ObjectiveAcquisitionLootBase, IObjectiveSpecificMachine, IObjectiveSpecificPrizeLine
{
  #region IObjectiveSpecific Implementation

  private MachineType m_machine_type;
  public MachineType MachineType
  {
    get { return m_machine_type; }
  }

  private PrizeLineType m_prize_line_type;
  public PrizeLineType PrizeLineType
  {
    get { return m_prize_line_type; }
  }

  #endregion

  public ObjectiveAnyLootFromPrizeLine(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition, MachineType	machine_type, PrizeLineType prize_line_type)
    : base(ObjectiveType.AnyLootFromPrizeLine, objective_generator_id, base_skip_cost, required_acquisition)
  {
    m_machine_type = machine_type;
    m_prize_line_type = prize_line_type;
  }

  /// <summary>
  /// The machine and prize line fields are filled by load, which the base constructor calls.
  /// </summary>
  public ObjectiveAnyLootFromPrizeLine(string save_key)
    : base(save_key)
  {
  }

  /// <summary>
  /// Fetches the line's prize list from the prize manager on every call and scans it linearly,
  /// matching on UniqueID rather than by reference. An empty list yields false, and the
  /// display-name sort has no effect on the result.
  /// </summary>
  public override bool is_target(LootBase loot_base)
  {
    List<LootPrize> prize_list = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(MachineType, PrizeLineType, SortType.DisplayName);

    foreach (LootPrize prize in prize_list)
    {
      if (prize.UniqueID == loot_base.UniqueID)
      {
        return true;
      }
    }
    return false;
  }

  public override void save(string save_key)
  {
    base.save(save_key);

    SaveSystem.set_enum<MachineType>(get_machine_type_save_key(save_key), MachineType);
    SaveSystem.set_enum<PrizeLineType>(get_prize_line_type_save_key(save_key), PrizeLineType);
  }

  protected override void load(string save_key)
  {
    base.load(save_key);

    // Missing keys fall back to Invalid. The key suffixes must stay unchanged, or data saved
    // earlier will load as Invalid.
    m_machine_type = SaveSystem.get_enum<MachineType>(get_machine_type_save_key(save_key), MachineType.Invalid);
    m_prize_line_type = SaveSystem.get_enum<PrizeLineType>(get_prize_line_type_save_key(save_key), PrizeLineType.Invalid);
  }

  private string get_machine_type_save_key(string save_key)
  {
    return save_key + "MachineType";
  }

  private string get_prize_line_type_save_key(string save_key)
  {
    return save_key + "PrizeLine";
  }
}
