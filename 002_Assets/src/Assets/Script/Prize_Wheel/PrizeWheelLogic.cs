/*
 * Decides prize wheel outcomes: it sets each slot's quantity, picks the winning slot, attaches
 * loot to that slot and keeps a saved jackpot. determine_quantities uses get_quantity to fill
 * every slot's Quantity. determine_slot then picks a slot in one of three ways: a one-shot forced
 * type, a random pick from a list holding one slot per type, or a given index. It then builds loot
 * according to the slot type. Currency loot reads the slot's Quantity, so determine_quantities
 * must run first for those amounts to be current. Each successful pick resets the jackpot on a
 * premium currency win and otherwise raises it by the configured increment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrizeWheelLogic : MonoBehaviourSingleton<PrizeWheelLogic>
{
    #region Constants
    /// <summary>
    /// Save key for the jackpot amount; JackpotValue falls back to the configured base when nothing
    /// is stored under it.
    /// </summary>
    const string JACKPOT_SAVE_KEY = "PrizeWheelLogic::Jackpot";
    #endregion

    #region Editor Fields
    [SerializeField] private int m_currency_limited_multiple; // multiple this value rounds rewards to
    [SerializeField] private int m_currency_limited_min_reward; // minimum reward regardless of calculatoins
    [SerializeField] private float m_currency_limited_modifier_00; // percentage of the collect amount to reward for slot 00
    [SerializeField] private float m_currency_limited_modifier_01; // percentage of the slot 00 reward to reward for slot 01
    [SerializeField] private float m_currency_limited_modifier_02; // percentage of the slot 01 reward to reward for slot 02
    #endregion

    #region Public Properties
    /// <summary>
    /// One-shot override: while it is not Invalid, the next determine_slot call picks a random slot
    /// of this type and then clears it back to Invalid.
    /// </summary>
    public PrizeWheelSlotType ForcedSlotType { get; set; }

    public int CostPerSpin
    {
        get { return ABVariables.PRIZE_WHEEL_SPIN_COST.Value; }
    }

    /// <summary>
    /// Read from the save system on every access, so the value reflects increments and resets made
    /// by earlier determine_slot calls.
    /// </summary>
    public int JackpotValue
    {
        get { return SaveSystem.get_int(JACKPOT_SAVE_KEY, ABVariables.PRIZE_WHEEL_JACKPOT_BASE.Value); }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Overwrites Quantity on every slot; prize and claw slots get 1 from get_quantity.
    /// </summary>
    public void determine_quantities(SlotPrizeWheel[] slots)
    {
        for(int i = 0; i < slots.Length; i++)
        {
            slots[i].Quantity = get_quantity(slots[i].PrizeWheelSlotType);
        }
    }

    /// <summary>
    /// With index -1 and no forced type the slot is random; an out-of-range index or null slots
    /// makes the call return null without touching the jackpot.
    /// </summary>
    public SlotPrizeWheel determine_slot(SlotPrizeWheel[] slots, int index = -1)
    {
        if(slots == null)
        {
            return null;
        }

        SlotPrizeWheel slot = null;

        // The forced type is cleared even when no slot of that type exists; in that case slot
        // stays null and the method returns null.
        if(ForcedSlotType != PrizeWheelSlotType.Invalid)
        {
            slot = choose_random_slot(slots, ForcedSlotType);
            ForcedSlotType = PrizeWheelSlotType.Invalid;
        }
        else if(index == -1)
        {    
            // The random pick is drawn from a list holding one slot per type, not from the raw
            // array.
            slot = UtilityHelper.get_random_object(build_random_unique_list(slots));
        }
        else if(GameHelper.is_index_valid(slots, index))
        {
            slot = slots[index];
        }

        if(slot == null)
        {
            return null;
        }

        switch(slot.PrizeWheelSlotType)
        {
            case PrizeWheelSlotType.CurrencyPremium:
            case PrizeWheelSlotType.CurrencyLimited00:
            case PrizeWheelSlotType.CurrencyLimited01:
            case PrizeWheelSlotType.CurrencyLimited02:
                // Uses the Quantity set earlier by determine_quantities; for the premium slot that
                // is the jackpot value at that time, not the current one.
                slot.Loot = build_loot(slot.PrizeWheelSlotType, slot.Quantity);
                break;

            case PrizeWheelSlotType.Claw:
                // Claw loot is a random capsule from those currently offered; the as cast gives
                // null if the picked object is not a LootCapsuleClaw.
                slot.Loot = UtilityHelper.get_random_object(CapsuleManager.Instance.get_current_capsules<LootCapsuleClaw>()) as LootCapsuleClaw;
                break;

            case PrizeWheelSlotType.PrizeOne:
            case PrizeWheelSlotType.PrizeTwo:
            case PrizeWheelSlotType.PrizeThree:
            case PrizeWheelSlotType.PrizeFour:
            case PrizeWheelSlotType.PrizeFive:
            case PrizeWheelSlotType.PrizeSix:
            case PrizeWheelSlotType.PrizeSeven:
            case PrizeWheelSlotType.PrizeEight:
            case PrizeWheelSlotType.PrizeNine:
            case PrizeWheelSlotType.PrizeTen:
                slot.Loot = PrizeManager.Instance.get_prize(slot.PrizeID);
                break;

            default:
                break;
        }

        // Example with a base of 100 and an increment of 10: two non-premium wins leave the
        // jackpot at 120, and a premium win then sets it back to 100.
        if(slot.PrizeWheelSlotType == PrizeWheelSlotType.CurrencyPremium)
        {
            SaveSystem.set_int(JACKPOT_SAVE_KEY, ABVariables.PRIZE_WHEEL_JACKPOT_BASE.Value);
        }
        else
        {
            SaveSystem.set_int(JACKPOT_SAVE_KEY, JackpotValue + ABVariables.PRIZE_WHEEL_JACKPOT_INCREMENT.Value);
        }

        return slot;
    }

    /// <summary>
    /// Premium currency returns the jackpot, the three limited currency tiers are chained from the
    /// collect amount, and every other type returns 1.
    /// </summary>
    public int get_quantity(PrizeWheelSlotType slot_type)
    {
        switch(slot_type)
        {
            case PrizeWheelSlotType.CurrencyPremium:
                return JackpotValue;

            case PrizeWheelSlotType.CurrencyLimited00:
            case PrizeWheelSlotType.CurrencyLimited01:
            case PrizeWheelSlotType.CurrencyLimited02:
                // Example: CollectAmount 1000, modifier_00 0.5, multiple 10, minimum 50 gives
                // slot_00 = max(500, 50) = 500; modifier_01 2 gives slot_01 = 1000; modifier_02
                // 1.5 gives slot_02 = 1500. The minimum applies only to slot_00, and each tier is
                // computed from the rounded tier before it.
                int slot_00 = Mathf.Max(MathHelper.round_to_multiple(PlayerResourceCurrencyLimited.Instance.CollectAmount * m_currency_limited_modifier_00, m_currency_limited_multiple), m_currency_limited_min_reward);
                int slot_01 = MathHelper.round_to_multiple(slot_00 * m_currency_limited_modifier_01, m_currency_limited_multiple);
                int slot_02 = MathHelper.round_to_multiple(slot_01 * m_currency_limited_modifier_02, m_currency_limited_multiple);

                switch(slot_type)
                {
                    case PrizeWheelSlotType.CurrencyLimited00:
                        return slot_00;

                    case PrizeWheelSlotType.CurrencyLimited01:
                        return slot_01;

                    case PrizeWheelSlotType.CurrencyLimited02:
                        return slot_02;

                    default:
                        break;
                }

                break;
        }

        // Reached for every type other than premium and limited currency, and for the impossible
        // inner default.
        return 1;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Keeps the first slot of each type, and each later slot of the same type replaces the kept
    /// one with a 0.5 chance. With three same-type slots A, B and C, the list ends up holding C
    /// half the time and A or B a quarter of the time each.
    /// </summary>
    List<SlotPrizeWheel> build_random_unique_list(SlotPrizeWheel[] slots)
    {
        List<SlotPrizeWheel> roll_list = new List<SlotPrizeWheel>();

        foreach(SlotPrizeWheel slot in slots)
        {
            int index = -1;
            for(int j = 0; j < roll_list.Count; j++)
            {
                if(slot.PrizeWheelSlotType == roll_list[j].PrizeWheelSlotType)
                {
                    index = j;
                    break;
                }
            }

            if(index >= 0 && UnityEngine.Random.value < 0.5f)
            {
                roll_list[index] = slot;
            }
            else if(index < 0)
            {
                roll_list.Add(slot);
            }
        }

        return roll_list;
    }

    /// <summary>
    /// Returns null when no slot has the requested type.
    /// </summary>
    SlotPrizeWheel choose_random_slot(SlotPrizeWheel[] slots, PrizeWheelSlotType slot_type)
    {
        List<SlotPrizeWheel> matching_slots = new List<SlotPrizeWheel>();

        foreach(SlotPrizeWheel slot in slots)
        {
            if(slot.PrizeWheelSlotType == slot_type)
            {
                matching_slots.Add(slot);
            }
        }

        if(matching_slots.Count == 0)
        {
            return null;
        }

        return GameHelper.get_random_entry(matching_slots);
    }

    /// <summary>
    /// Only currency types map to a player resource; every other type gives Invalid.
    /// </summary>
    PlayerResourceType get_player_resource_type(PrizeWheelSlotType slot_type)
    {
        switch(slot_type)
        {
            case PrizeWheelSlotType.CurrencyLimited00:
            case PrizeWheelSlotType.CurrencyLimited01:
            case PrizeWheelSlotType.CurrencyLimited02:
                return PlayerResourceType.CurrencyLimited;

            case PrizeWheelSlotType.CurrencyPremium:
                return PlayerResourceType.CurrencyPremium;

            default:
                break;
        }

        return PlayerResourceType.Invalid;
    }

    /// <summary>
    /// Creates a new GameObject for each call to host the loot component, flagged to be destroyed
    /// on acquisition; the reward carries a null generator id and the PrizeWheel source.
    /// </summary>
    LootPrizeWheelResource build_loot(PrizeWheelSlotType slot_type, int quantity)
    {
        GameObject loot_object = new GameObject();
        LootPrizeWheelResource loot = loot_object.AddComponent<LootPrizeWheelResource>();
        loot.AcquisitionReward = new RewardResource(null, PlayerResourceSource.PrizeWheel, new PlayerResourceChangeData(get_player_resource_type(slot_type), quantity));
        loot.DestroyOnAcquisition = true;

        return loot;
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Registers this component as the singleton instance when Unity wakes it.
    /// </summary>
    void Awake()
    {
        MonoBehaviourSingleton<PrizeWheelLogic>.Instance = this;
    }
    #endregion
}
