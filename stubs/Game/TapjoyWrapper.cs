// Stand-in for the maker's Tapjoy wrapper behind AdSystemCore: the "Tapjoy" network, whose incentivized placement
// opens the offer wall of the Tapjoy SDK stand-in (TapjoyAdapter). It reports to AdSystemCore as AdNetworkStandIn
// does; the offer that the player completes there pays the REWARD_AMOUNT of its placement in the ad profile.
public class TapjoyWrapper : AdNetworkStandIn
{
    public override string get_identity()
    {
        return "Tapjoy";
    }

    protected override void show_incentivized(string placement_alias, string placement_id)
    {
        TapjoyAdapter.show_offer_wall(placement_id, () => base.show_incentivized(placement_alias, placement_id));
    }
}
