/*
 * Registry for the PlayerResource components found under this object. on_setup collects them and
 * must run first, and load and save forward to each resource. Adding and removing reject the
 * Invalid type and negative deltas. Removal happens only when the full amount is available, and a
 * failed removal is reported through a static event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreTech;
using CoreTech.Logging;
using UnityEngine;

public class PlayerResourceManager : MonoBehaviourSingletonVersioned<PlayerResourceManager> {
    /// <summary>
    /// Stays null until on_setup runs.
    /// </summary>
    private List<PlayerResource> m_resources;

    public static event Action<PlayerResourceType, int> on_resource_remove_failed_event;

    public override int SystemVersion {
        get { return 1; }
    }

    protected override String SystemSaveKey {
        get { return "PlayerResourceManager"; }
    }

    public void add_amount(PlayerResourceChangeData data, PlayerResourceSource source) {
        // Null data is ignored.
        if (data == null)
            return;
        add_amount(data.ResourceType, data.ChangeAmount, source);
    }

    public void add_amount(PlayerResourceType type, int delta, PlayerResourceSource source) {
        if (type == PlayerResourceType.Invalid)
            return;

        // Negative deltas are ignored here; spending goes through remove_amount.
        if (delta < 0)
            return;
        // A child resource of this type must exist, because get_resource returns null otherwise.
        get_resource(type).change_amount(delta, source);
    }

    public bool remove_amount(PlayerResourceType type, int delta, PlayerResourceSource source) {
        if (type == PlayerResourceType.Invalid)
            return false;

        if (delta < 0)
            return false;
        PlayerResource resource = get_resource(type);
        // No partial removal: either the whole delta is taken or nothing changes.
        if (resource.has_amount(delta)) {
            resource.change_amount(-delta, source);
            return true;
        }
        // Reports the requested amount, not the shortfall.
        if (on_resource_remove_failed_event != null)
            on_resource_remove_failed_event(type, delta);
        return false;
    }

    public bool remove_amount(PlayerResourceChangeData data, PlayerResourceSource source) {
        return remove_amount(data.ResourceType, data.ChangeAmount, source);
    }

    public bool has_amount(PlayerResourceChangeData data) {
        return has_amount(data.ResourceType, data.ChangeAmount);
    }

    public bool has_amount(PlayerResourceType type, int quantity) {
        if (type == PlayerResourceType.Invalid)
            return false;

        return get_resource(type).has_amount(quantity);
    }

    public int get_amount(PlayerResourceType type) {
        if (type == PlayerResourceType.Invalid)
            return 0;

        return get_resource(type).Amount;
    }

    public bool is_amount_maxed(PlayerResourceType resource_type) {
        // Int32.MaxValue is the value that PlayerResource.change_amount pins an overflow to.
        return get_amount(resource_type) == Int32.MaxValue;
    }

    public bool is_any_amount_maxed() {
        foreach (PlayerResource resource in m_resources) {
            if (resource.Amount == Int32.MaxValue)
                return true;
        }
        return false;
    }

    public PlayerResource get_resource(PlayerResourceType type) {
        // First child of the matching type, or null.
        return m_resources.FirstOrDefault(x => x.Type == type);
    }

    public void on_setup() {
        // GetComponentsInChildren skips inactive objects by default.
        m_resources = new List<PlayerResource>(GetComponentsInChildren<PlayerResource>());
        // Subclass setup hooks run here, before load reads their starting amounts.
        m_resources.ForEach(x => x.on_setup());
    }

    public override void load() {
        base.load();
        m_resources.ForEach(x => x.load());
    }

    public override void save() {
        base.save();
        m_resources.ForEach(x => x.save());
    }

    private void Awake() {
        MonoBehaviourSingleton<PlayerResourceManager>.Instance = this;
    }
}
