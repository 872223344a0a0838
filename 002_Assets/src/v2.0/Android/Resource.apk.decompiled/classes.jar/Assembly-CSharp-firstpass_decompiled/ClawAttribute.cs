/*
 * Stores one claw bonus type with its current points and point limit, saved and loaded under keys
 * built from a caller-supplied prefix. Its weight is the room left below the limit.
 */
using System;
using UnityEngine;

[Serializable]
public class ClawAttribute : IWeightedObject
{
    public ClawBonusType ClawBonusType;

    public int Points;

    public int PointLimit;

    public int Weight
    {
        get
        {
            // The room left before the limit: PointLimit 5 and Points 2 give a weight of 3; a full
            // attribute weighs 0.
            return this.PointLimit - this.Points;
        }
    }

    /// <summary>
    /// Leaves all fields at their defaults, giving a weight of 0.
    /// </summary>
    public ClawAttribute()
    {
    }

    public ClawAttribute(ClawBonusType type)
    {
        this.ClawBonusType = type;
    }

    public void save(string save_key_prefix)
    {
        // Each field is stored under the prefix plus a fixed suffix, so each attribute needs its
        // own prefix to avoid overwriting another.
        SaveSystem.set_enum<ClawBonusType>(this.get_claw_bonus_type_save_key(save_key_prefix), this.ClawBonusType);
        SaveSystem.set_int(this.get_points_save_key(save_key_prefix), this.Points);
        SaveSystem.set_int(this.get_points_limit_save_key(save_key_prefix), this.PointLimit);
    }

    public void load(string save_key_prefix)
    {
        this.ClawBonusType = SaveSystem.get_enum<ClawBonusType>(this.get_claw_bonus_type_save_key(save_key_prefix), this.ClawBonusType);
        // Missing values load as 0, and negative stored values are clamped up to 0.
        this.Points = Mathf.Max(SaveSystem.get_int(this.get_points_save_key(save_key_prefix), 0), 0);
        this.PointLimit = Mathf.Max(SaveSystem.get_int(this.get_points_limit_save_key(save_key_prefix), 0), 0);
    }

    public override string ToString()
    {
        return this.ClawBonusType.ToString() + ": " + this.Points + " / " + this.PointLimit;
    }

    private string get_claw_bonus_type_save_key(string save_key_prefix)
    {
        return save_key_prefix + "ClawBonusType";
    }

    private string get_points_save_key(string save_key_prefix)
    {
        return save_key_prefix + "Points";
    }

    private string get_points_limit_save_key(string save_key_prefix)
    {
        return save_key_prefix + "PointsLimit";
    }
}
