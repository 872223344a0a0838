// Stand-in for Unity's SystemInfo: the machine this runs on.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }
}
