// The build's version (the sources are those of the 2.0 Android build).
public class AppInfo
{
    private static readonly AppInfo s_instance = new AppInfo();

    public static AppInfo Instance { get { return s_instance; } }

    public float Version { get { return 2.0f; } }
    public int Revision { get { return 0; } }
}
