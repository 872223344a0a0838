/*
 * Keeps the one active claw object and replaces it with a claw built from a saved claw record.
 * set_current_claw looks up the record's resource definition and instantiates its claw. It
 * parents, names and colours the new claw, records it in ClawInventory, moves it to the old claw's
 * position, destroys the old claw and attaches the bonus effects. swap_to_claw stores the record
 * as pending, waits out any pause, releases the held item or sends the rope out, and lets rope
 * state changes drive the replacement. Awake registers the instance and collects the definitions,
 * so it must run before any lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClawManager : MonoBehaviourSingleton<ClawManager>
{
    public static event Action on_claw_swap_begin_event;
    public static event Action on_claw_swap_complete_event;

    public static ClawLogic Current
    {
        get { return MonoBehaviourSingleton<ClawManager>.Instance.m_current_claw; }
        private set { MonoBehaviourSingleton<ClawManager>.Instance.m_current_claw = value; }
    }

    public bool HasGottenFirstClaw
    {
        // Persisted through SaveSystem under a fixed key; reads false until first set.
        get { return SaveSystem.get_bool("ClawManager::HasGottenFirstClaw", false); }
        set { SaveSystem.set_bool("ClawManager::HasGottenFirstClaw", value); }
    }

    public bool PendingSwap
    {
        // True from swap_to_claw until the rope listener finishes the swap.
        get { return m_pending_data != null; }
    }

    [SerializeField]
    private GameObject m_claw_bonus_effects;
    private List<ClawResourceDefinition> m_claw_resource_definitions;
    private ClawLogic m_current_claw;
    private ClawSaveData m_pending_data;
    private Transform m_transform;

    public void on_world_setup()
    {
        set_current_claw(ClawInventory.Current);
    }

    public ClawResourceDefinition get_random_resource_definition()
    {
        ClawResourceDefinition resource = m_claw_resource_definitions.get_random_object<ClawResourceDefinition>();
        return resource;
    }

    public ClawResourceDefinition get_resource_definition(string claw_definition_id)
    {
        // Linear search by UniqueID; the first match wins, and null means no definition has that
        // id.
        foreach (ClawResourceDefinition resource in m_claw_resource_definitions)
        {
            if (resource.UniqueID == claw_definition_id)
            {
                return resource;
            }
        }

        return null;
    }

    public void swap_to_claw(ClawSaveData data)
    {
        if (data == null)
        {
            return;
        }
        m_pending_data = data;
        StartCoroutine(swap_to_claw_coroutine());
    }

    public void set_current_claw(ClawSaveData data)
    {
        if (data == null)
        {
            return;
        }

        // An existing claw that holds something is opened first; if the record is already the
        // inventory's current claw, the method stops there.
        if (Current != null)
        {
            if (Current.IsHoldingSomething)
            {
                Current.open();
            }
            if (ClawInventory.Current != null && ClawInventory.Current.InstanceID == data.InstanceID)
            {
                return;
            }
        }

        ClawResourceDefinition resource = get_resource_definition(data.ResourceDefinitionID);
        if (resource == null)
        {
            return;
        }

        ClawLogic new_claw = resource.request_claw_logic();
        if (new_claw == null)
        {
            return;
        }

        // The old claw is kept until the new one takes its position, then destroyed; on the first
        // setup the new claw keeps its instantiated position.
        ClawLogic old_claw = Current;
        Current = new_claw;

        Current.transform.parent = m_transform;
        // For example, InstanceID 7 and DisplayName Hook give Current[007]Hook, with the id padded
        // to three digits.
        Current.name = "Current[" + data.InstanceID.ToString("000") + "]" + data.DisplayName;
        MonoBehaviourSingleton<ClawHelper>.Instance.apply_materials(Current.GetComponentsInChildren<MeshRenderer>(), resource, data);

        MonoBehaviourSingleton<ClawInventory>.Instance.set_current_claw(data);

        if (old_claw != null)
        {
            Current.transform.position = old_claw.transform.position;
            Destroy(old_claw.gameObject);
        }

        Current.on_world_setup();

        // The effects become a child of the new claw, so destroying that claw on the next swap
        // removes them too.
        GameObject claw_bonus_from_potions = Instantiate(m_claw_bonus_effects) as GameObject;
        claw_bonus_from_potions.transform.parent = Current.transform;
        claw_bonus_from_potions.transform.reset_locals();
    }

    private IEnumerator swap_to_claw_coroutine()
    {
        // Waits at least one fixed update, then keeps waiting while the world is paused.
        do
        {
            yield return new WaitForFixedUpdate();
        }
        while (Main.IsWorldPaused);

        if (on_claw_swap_begin_event != null)
        {
            on_claw_swap_begin_event();
        }

        if (Current != null && Current.IsHoldingSomething)
        {
            Current.open();
        }
        else
        {
            MonoBehaviourSingleton<Rope>.Instance.exit();
        }

        // Subscribed only after open or exit, so rope states raised during those calls do not
        // reach the listener.
        Rope.on_rope_state_change_event += on_rope_state_change_listener;
    }

    private void on_rope_state_change_listener(RopeState rope_state)
    {
        // Entering builds the pending claw; a later state ends the swap once the inventory holds
        // the pending record or the rope is Idle.
        if (rope_state == RopeState.Entering)
        {
            set_current_claw(m_pending_data);
        }
        else if (ClawInventory.Current.InstanceID == m_pending_data.InstanceID || rope_state == RopeState.Idle)
        {
            m_pending_data = null;
            Rope.on_rope_state_change_event -= on_rope_state_change_listener;

            if (on_claw_swap_complete_event != null)
            {
                on_claw_swap_complete_event();
            }
        }
    }

    private void Awake()
    {
        MonoBehaviourSingleton<ClawManager>.Instance = this;
        m_transform = this.transform;
        m_claw_resource_definitions = new List<ClawResourceDefinition>(this.gameObject.get_sorted_component_list<ClawResourceDefinition>(false));
    }
}
