// Stand-in for the Tapjoy SDK adapter (the offer wall): there is no offer-wall content, so its view never shows.
public static class TapjoyAdapter
{
    public enum Method
    {
        Action,
        Reward,
        Spreadsheet
    }

    public static Method RewardMethod { get; set; }

    public static bool IsViewShowing { get { return false; } }
}
