/// <summary>
/// Reads Unity's operating system string, keeps its last space-separated version token, and
/// compares that token by dot-separated parts, with each missing or non-numeric part counting as 0.
/// </summary>
public static class SystemInfoHelper{
	public static string get_os_version_number(){
		string osversion=UnityEngine.SystemInfo.operatingSystem;
		// On Android the version sits between the prefix and the first space, so "Android OS 4.4 /
		// API-19 ..." becomes "4.4".
		if(Platforms.platform==Platform.Android){
			//"Android OS 4.4 / API-19 (KTU84P/1287040)"
			osversion=osversion.Replace("Android OS ",string.Empty);
			osversion=osversion.Substring(0,osversion.IndexOf(' '));
		}
		// Collects characters backward from the end until a space, then reverses them, keeping
		// only the last word.
		string reversed=string.Empty;
		char[] charArray=new char[osversion.Length];
		for(int i=osversion.Length-1;i>=0;i--){
			if(osversion[i]==' '){
				break;
			}
			reversed+=osversion[i].ToString();
		}
		charArray=reversed.ToCharArray();
		System.Array.Reverse(charArray);
		return new string(charArray);
	}
	public static int get_os_version_subset(int set){
		string osversion=get_os_version_number();
		string[] split=osversion.Split('.');
		if(set>=split.Length||set<0){
			return -1;
		}
		int osverint=0;
		int.TryParse(split[set],out osverint);
		return osverint;
	}
	public static int get_number_of_os_version_sets(){
		string osversion=get_os_version_number();
		string[] split=osversion.Split('.');
		return split.Length;
	}
	public static bool is_os_version_greater_or_equal_to_this_version(string ver){
		if(string.IsNullOrEmpty(ver)){
			return false;
		}
		string[] split=ver.Split('.');
		int[] curver=new int[split.Length];
		for(int i=0;i<split.Length;i++){
			curver[i]=System.Math.Max(get_os_version_subset(i),0);
		}
		// Parts are compared left to right and the first difference decides, so OS "4.4" against
		// "4.3" returns true at the second part.
		for(int i=0;i<split.Length;i++){
			int checkver=0;
			int.TryParse(split[i],out checkver);
			if(curver[i]<checkver){
				return false;
			}
			if(curver[i]>checkver){
				return true;
			}
		}
		return true;
	}
}
