/*
 * Holds a resource type and an amount of change, built either directly or by reading from
 * SaveSystem. It persists the two values under keys made by appending "::Type" and "::Amount" to a
 * caller-supplied save key.
 */
using System;
using Ducky.Host.SceneManagement;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PlayerResourceChangeData {
    [SerializeField]
    private PlayerResourceType m_type;
    [SerializeField]
    private int m_change_amount;

    public PlayerResourceChangeData(String save_key) {
        load(save_key);
    }

    public PlayerResourceChangeData(PlayerResourceType resource_type, int change_amount) {
        ResourceType = resource_type;
        ChangeAmount = change_amount;
    }

    public PlayerResourceType ResourceType {
        get { return m_type; }
        private set { m_type = value; }
    }
    public int ChangeAmount {
        get { return m_change_amount; }
        private set { m_change_amount = value; }
    }

    public void save(String save_key) {
        SaveSystem.set_enum(get_type_save_key(save_key), ResourceType);
        SaveSystem.set_int(get_change_amount_save_key(save_key), ChangeAmount);
    }

    public void load(String save_key) {
        ResourceType = SaveSystem.get_enum(get_type_save_key(save_key), PlayerResourceType.Invalid);
        // The current ChangeAmount is the fallback, so when built from a save key a missing amount
        // key leaves the default zero, while a missing type key yields PlayerResourceType.Invalid.
        ChangeAmount = SaveSystem.get_int(get_change_amount_save_key(save_key), ChangeAmount);
    }

    public String get_type_save_key(String save_key) {
        return save_key + "::Type";
    }

    public String get_change_amount_save_key(String save_key) {
        return save_key + "::Amount";
    }
}
