using System;
using UnityEngine;

// The device's details. There is no device here: no advertiser id is ever obtained.
public static class DeviceUtilities
{
    public static event Action<string> OnAdvertiserIDObtained;

    public static string AdvertiserID { get { return null; } }
    public static bool IsAdvertiserIDObtained { get { return AdvertiserID != null; } }
    public static string internal_storage_path { get { return Application.persistentDataPath; } }
}
