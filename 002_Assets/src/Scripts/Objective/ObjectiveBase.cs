/*
 * Holds what every objective shares: its type, its generator ID and a base skip cost that shrinks
 * as Progress grows. Progress is reported through a static event, and completion through a
 * per-instance event whose bool is true only when skip raises it. Objectives are built either from
 * parameters or from a save key. In the save-key case, the virtual load runs inside this
 * constructor, before any subclass constructor body.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ObjectiveBase
{
  #region Fields/Properties

  public static Action<ObjectiveBase> on_objective_progress_change_event = null;
  protected Action<bool> on_objective_completed_event_internal;
  public event Action<bool> on_objective_completed_event
  {
    add
    {
      on_objective_completed_event_internal += value;
    }
    remove
    {
      on_objective_completed_event_internal -= value;
    }
  }

  public ObjectiveType ObjectiveType { get; private set; }
  public string UniqueObjectiveGeneratorID { get; protected set; }
  public bool IsSkipping { get; private set; }
  public PlayerResourceChangeData SkipCost
  {
    get
    {
      // Skip cost scales with the progress still missing and rounds up: a base cost of 10 at
      // progress 0.25 costs ceil(7.5) = 8, and a finished objective costs 0.
      return new PlayerResourceChangeData(m_base_skip_cost.ResourceType, Mathf.CeilToInt(m_base_skip_cost.ChangeAmount * (1f - Progress)));
    }
  }
  public abstract float Progress { get; }

  private PlayerResourceChangeData m_base_skip_cost;

  #endregion

  public ObjectiveBase(ObjectiveType objective_type, string objective_generator_id, PlayerResourceChangeData base_skip_cost)
  {
    // ObjectiveData
    ObjectiveType = objective_type;
    UniqueObjectiveGeneratorID = objective_generator_id;
    m_base_skip_cost = base_skip_cost;
  }

  public ObjectiveBase(string save_key)
  {
    load(save_key);
  }

  public void skip(bool force_skip = false)
  {
    if (!force_skip)
    {
      // A normal skip does nothing when the objective is already complete or remove_amount returns
      // false. force_skip bypasses both checks and charges nothing.
      if (Progress == 1f || !MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(SkipCost, PlayerResourceSource.MissionSkip))
      {
        return;
      }
    }

    // on_skip runs before the events, so handlers already see the filled progress.
    on_skip();
    if (on_objective_progress_change_event != null)
    {
      on_objective_progress_change_event(this);
    }

    if (on_objective_completed_event_internal != null)
    {
      on_objective_completed_event_internal(true);
    }
  }

  public bool is_conflicting(Type type)
  {
    // Compares exact runtime types, so a subclass of the given type does not count as conflicting.
    return this.GetType() == type;
  }

  public virtual void save(string save_key)
  {
    // An empty generator ID is not written, and it loads back as an empty string.
    if (!string.IsNullOrEmpty(UniqueObjectiveGeneratorID))
    {
      SaveSystem.set_string(get_objective_id_save_key(save_key), UniqueObjectiveGeneratorID);
    }

    SaveSystem.set_enum<ObjectiveType>(get_objective_type_save_key(save_key), ObjectiveType);
    SaveSystem.set_enum<PlayerResourceType>(get_base_skip_cost_type_save_key(save_key), m_base_skip_cost.ResourceType);
    SaveSystem.set_int(get_base_skip_cost_amount_save_key(save_key), m_base_skip_cost.ChangeAmount);
  }

  protected virtual void load(string save_key)
  {
    UniqueObjectiveGeneratorID = SaveSystem.get_string(get_objective_id_save_key(save_key), string.Empty);
    ObjectiveType = SaveSystem.get_enum<ObjectiveType>(get_objective_type_save_key(save_key), ObjectiveType.Loot);
    m_base_skip_cost = new PlayerResourceChangeData(SaveSystem.get_enum<PlayerResourceType>(get_base_skip_cost_type_save_key(save_key), PlayerResourceType.Invalid), SaveSystem.get_int(get_base_skip_cost_amount_save_key(save_key), 0));
  }

  protected virtual void on_skip()
  {
    IsSkipping = true;
  }

  public static string get_objective_type_save_key(string save_key)
  {
    return save_key + "ObjectiveType";
  }

  private static string get_objective_id_save_key(string save_key)
  {
    return save_key + "ObjectiveID";
  }

  private static string get_base_skip_cost_type_save_key(string save_key)
  {
    return save_key + "ObjectiveBaseSkipCostType";
  }

  private static string get_base_skip_cost_amount_save_key(string save_key)
  {
    return save_key + "ObjectiveBaseSkipCostAmount";
  }
}
