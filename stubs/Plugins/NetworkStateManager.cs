// Stand-in for NetworkStateManager, which watched the device's connection and asked a time server for the date.
// No request leaves this machine: it counts as connected (so the connection never changes), and the network date
// is this machine's UTC clock, answered on the next frame as a server's reply would be.
using System;

public static class NetworkStateManager
{
    private static bool s_querying;

    public static event Action<bool> OnConnectedEvent
    {
        add { }
        remove { }
    }

    public static event Action<DateTime> on_date_set_event;

    public static bool isConnected
    {
        get { return true; }
    }

    public static void query_network_date()
    {
        if (s_querying)
        {
            return;
        }
        s_querying = true;
        ServiceQueue.post(() =>
        {
            if (s_querying)
            {
                s_querying = false;
                if (on_date_set_event != null)
                {
                    on_date_set_event(DateTime.UtcNow);
                }
            }
        });
    }

    public static void stop()
    {
        s_querying = false;
    }
}
