// Stand-in for the app store's billing service behind the IAPManager. Nothing is charged here: the store sells the
// offers the game lists, every purchase ends unpaid, and a restore finds no earlier purchase. Only a test may call
// MarkPaid, after which the next purchase of that offer is paid.
using System;
using System.Collections.Generic;

public static class IAPStore
{
    private static readonly List<string> s_paid = new List<string>();

    // Test-only: the next purchase of this offer is paid.
    public static void MarkPaid(string offer_name)
    {
        s_paid.Add(offer_name);
    }

    public static void Initialize(Action<bool> on_done)
    {
        ServiceQueue.post(() => on_done(true));
    }

    // on_finished gets null when paid, else the reason of the failure.
    public static void Purchase(string offer_name, Action<string> on_initiated, Action<string> on_finished)
    {
        ServiceQueue.post(() =>
        {
            on_initiated(offer_name);
            bool paid = s_paid.Remove(offer_name);
            UnityEngine.Debug.Log("IAPStore: purchase of " + offer_name + (paid ? " paid" : " not paid"));
            on_finished(paid ? null : "Purchase of " + offer_name + " was not paid");
        });
    }

    public static void Restore(Action<List<string>> on_done)
    {
        ServiceQueue.post(() => on_done(new List<string>()));
    }
}
