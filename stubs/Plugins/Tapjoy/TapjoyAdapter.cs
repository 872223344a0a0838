// Stand-in for the Tapjoy SDK adapter (the offer wall). Nothing reaches Tapjoy: showing a placement opens its offer
// wall at once; the player completes an offer and closes the wall, answered on the next frame.
using System;
using UnityEngine;

public static class TapjoyAdapter
{
    public enum Method
    {
        Action,
        Reward,
        Spreadsheet
    }

    public static Method RewardMethod { get; set; }

    public static bool IsViewShowing { get; private set; }

    public static void show_offer_wall(string placement, Action on_offer_completed_and_closed)
    {
        IsViewShowing = true;
        Debug.Log("Tapjoy: offer wall " + placement + " open");
        ServiceQueue.post(() =>
        {
            IsViewShowing = false;
            on_offer_completed_and_closed();
        });
    }
}
