/*
 * Counts prize sales toward this objective. Each constructor subscribes to LootPrize's static sold
 * event. Every sale adds its count to CurrentAcquisition and raises the progress event. Reaching
 * Progress 1.0 unsubscribes and fires completion with false, and a skip only unsubscribes.
 */
using System;
using CoreTech.Logging;
using UnityEngine;

[Serializable]
public class ObjectiveSellAnyPrize : ObjectiveAcquisitionBase
{
    public ObjectiveSellAnyPrize(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int spins)
      : base(ObjectiveType.SellAnyPrize, objective_generator_id, base_skip_cost, spins)
    {
        LootPrize.on_prizes_sold_event += this.on_prizes_sold_listener;
    }

    public ObjectiveSellAnyPrize(string save_key) : base(save_key)
    {
        // A restored objective that is already complete stays unsubscribed, so sales after loading
        // are not counted.
        if (Progress >= 1.0)
            return;
        LootPrize.on_prizes_sold_event += this.on_prizes_sold_listener;
    }

    protected override void on_skip()
    {
        base.on_skip();
        // Detaching here stops a skipped objective from counting later sales.
        LootPrize.on_prizes_sold_event -= this.on_prizes_sold_listener;
    }

    private void on_prizes_sold_listener(LootPrize prize, int count)
    {
        CurrentAcquisition += count;
        if (ObjectiveBase.on_objective_progress_change_event != null)
            ObjectiveBase.on_objective_progress_change_event(this);
        if (Progress != 1.0)
            return;
        LootPrize.on_prizes_sold_event -= this.on_prizes_sold_listener;
        if (on_objective_completed_event_internal != null)
            on_objective_completed_event_internal(false);
    }

    private string get_player_resource_type_save_key(string save_key)
    {
        return save_key + "PlayerResourceType";
    }
}
