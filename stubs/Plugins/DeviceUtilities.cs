// Stand-in for the device (the maker's DeviceUtilities over the phone's services): its advertising id. As a phone's,
// the id is random, made once for this install and kept with the save (PlayerPrefs). The game's first listener asks
// for it and it is obtained on the next frame; a listener added after that hears it at once.
using System;
using UnityEngine;

public static class DeviceUtilities
{
    private const string ADVERTISER_ID_KEY = "DeviceUtilities::AdvertiserID";

    private static Action<string> s_on_advertiser_id_obtained;
    private static bool s_requested;

    public static event Action<string> OnAdvertiserIDObtained
    {
        add
        {
            if (IsAdvertiserIDObtained)
            {
                value(AdvertiserID);
                return;
            }
            s_on_advertiser_id_obtained += value;
            if (!s_requested)
            {
                s_requested = true;
                ServiceQueue.post(obtain_advertiser_id);
            }
        }
        remove { s_on_advertiser_id_obtained -= value; }
    }

    public static string AdvertiserID { get; private set; }
    public static bool IsAdvertiserIDObtained { get { return AdvertiserID != null; } }
    public static string internal_storage_path { get { return Application.persistentDataPath; } }

    private static void obtain_advertiser_id()
    {
        if (!PlayerPrefs.HasKey(ADVERTISER_ID_KEY))
        {
            PlayerPrefs.SetString(ADVERTISER_ID_KEY, Guid.NewGuid().ToString());
        }
        AdvertiserID = PlayerPrefs.GetString(ADVERTISER_ID_KEY);
        if (s_on_advertiser_id_obtained != null)
        {
            s_on_advertiser_id_obtained(AdvertiserID);
        }
    }
}
