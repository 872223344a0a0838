/*
 * Maps each ValidAppIDs value to a list of strings; looking up a value that has no entry gives
 * null.
 */
using System.Collections.Generic;

// The app's ids with outside services.
public static class AppIDs
{
    private static readonly Dictionary<ValidAppIDs, List<string>> s_ids = new Dictionary<ValidAppIDs, List<string>>
    {
        { ValidAppIDs.InternalCrossPromotionID, new List<string> { "prizeclaw2" } },
        { ValidAppIDs.MarketplaceSKU, new List<string> { "com.dalratec.prizeclaw2" } },
    };

    // No AppsFlyer account here.
    public static string AppsFlyerDevelopmentKey { get { return string.Empty; } }

    public static string get_string_id(ValidAppIDs id)
    {
        List<string> ids = get_string_id_list(id);
        // Gives the first string in the list, or null when the list is absent or empty.
        return ids != null && ids.Count > 0 ? ids[0] : null;
    }

    public static List<string> get_string_id_list(ValidAppIDs id)
    {
        List<string> ids;
        // Returns a copy, so a caller that changes the list leaves the table as it was.
        return s_ids.TryGetValue(id, out ids) ? new List<string>(ids) : null;
    }
}
