using UnityEngine;

// The store build: the Google Play Android build (not Amazon).
public static class Platforms
{
    public static Platform platform { get { return Platform.Android; } }
    public static bool IsiOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
    public static bool IsAmazon { get { return false; } }
}
