// Stand-in for the Leanplum SDK (the A/B test and analytics service). No server is reached: Start finishes at once
// with no server values, so every variable keeps its default.
using System;

namespace LeanplumSDK
{
    public static class Leanplum
    {
        public static void SetNetworkTimeout(int seconds, int download_seconds)
        {
        }

        public static void Start(string user_id, Action<bool> start_handler)
        {
            start_handler(true);
        }

        public static void AdvanceTo(string state)
        {
        }
    }
}
