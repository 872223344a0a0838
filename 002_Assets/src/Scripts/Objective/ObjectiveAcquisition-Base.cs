/*
 * Adds a counted target to an objective: progress is the current count over the required count.
 * Both counts are saved under keys built from the caller's save key, next to the base objective's
 * data.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class ObjectiveAcquisitionBase : ObjectiveBase
{
  public ObjectiveAcquisitionBase(ObjectiveType objective_type, string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition)
    : base(objective_type, objective_generator_id, base_skip_cost)
  {
    RequiredAcquisition = required_acquisition;
  }

  public ObjectiveAcquisitionBase(string save_key)
    : base(save_key)
  {
  }

  /// <summary>
  /// Unbounded acquisition, must use Progress if bounded values are needed for ux.
  /// </summary>
  public int CurrentAcquisition { get; protected set; }

  public int RequiredAcquisition { get; protected set; }

  public override float Progress
  {
    get
    {
      // Reading Progress clamps CurrentAcquisition down to RequiredAcquisition as a side effect,
      // so a count that overshot is trimmed the first time progress is read. A required count of
      // zero or less reports full progress.
      CurrentAcquisition = Mathf.Min(CurrentAcquisition, RequiredAcquisition);
      return Mathf.Min(RequiredAcquisition > 0 ? CurrentAcquisition / (float)RequiredAcquisition : 1, 1f);
    }
  }

  public override void save(string save_key)
  {
    base.save(save_key);

    SaveSystem.set_int(get_required_acquisition_save_key(save_key), RequiredAcquisition);
    SaveSystem.set_int(get_current_acquisition_save_key(save_key), CurrentAcquisition);
  }

  protected override void load(string save_key)
  {
    base.load(save_key);

    // Missing keys load as zero, and a zero requirement then reads as complete.
    RequiredAcquisition = SaveSystem.get_int(get_required_acquisition_save_key(save_key), 0);
    CurrentAcquisition = SaveSystem.get_int(get_current_acquisition_save_key(save_key), 0);
  }

  protected override void on_skip()
  {
    base.on_skip();
    // Filling the count makes Progress read 1 before the base class raises its events.
    CurrentAcquisition = RequiredAcquisition;
  }

  private string get_required_acquisition_save_key(string save_key)
  {
    return save_key + "RequiredAcquisition";
  }

  private string get_current_acquisition_save_key(string save_key)
  {
    return save_key + "CurrentAcquisition";
  }
}
