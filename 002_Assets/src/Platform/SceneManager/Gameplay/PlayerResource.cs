/*
 * Holds one counted player resource in an EncodedInt and persists it under "Resources::" plus its
 * id. change_amount applies a delta clamped at zero and raises a static changed or overflow event,
 * while patch_amount sets the value silently. Subclasses adjust the starting amount in on_setup,
 * before load.
 */
using System;
using CoreTech.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerResource : MonoBehaviour {
    [SerializeField]
    private PlayerResourceType m_type;
    [SerializeField]
    private String m_save_key_id;
    [SerializeField]
    protected int m_starting_amount;
    private EncodedInt m_amount = new EncodedInt();

    public int Amount {
        get { return m_amount.Value; }
        private set { m_amount.Value = value; }
    }

    public PlayerResourceType Type {
        get { return m_type; }
    }

    private String AmountSaveKey {
        get { return "Resources::" + m_save_key_id; }
    }

    public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_changed_event;
    public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_overflow_event;

    public virtual void on_setup() {
    }

    public virtual void load() {
        // Uses the saved value if present, or else m_starting_amount.
        m_amount.load(AmountSaveKey, SaveSystem.get_int(AmountSaveKey, m_starting_amount));
    }

    public virtual void save() {
        m_amount.save(AmountSaveKey);
    }

    /// <summary>
    /// Unlike change_amount, raises no event.
    /// </summary>
    public void patch_amount(int quantity) {
        Amount = quantity;
    }

    public bool has_amount(int quantity) {
        return Amount >= quantity;
    }

    public virtual void change_amount(int delta, PlayerResourceSource source) {
        if (delta == 0)
            return;

        try {
            // The checked addition throws on overflow, which is caught below. A large negative
            // delta leaves 0: 5 with -8 gives 0, and the event still reports -8.
            Amount = Mathf.Max(0, checked(Amount + delta));
            if (on_resource_changed_event != null)
                on_resource_changed_event(m_type, Amount, delta, source);
        } catch (System.OverflowException) {
            // Overflow pins the amount to int.MaxValue and raises the overflow event instead of
            // the changed event.
            Amount = int.MaxValue;
            if (on_resource_overflow_event != null)
                on_resource_overflow_event(m_type, Amount, delta, source);
        }
    }
}
