/*
 * A LootUtility whose Value override returns the base value, blockers included.
 */
using UnityEngine;

public class LootUtilityCapsuleClaw : LootUtility
{
    public override float Value
    {
        get
        {
            float value = base.Value;
            return value;
        }
    }
}
