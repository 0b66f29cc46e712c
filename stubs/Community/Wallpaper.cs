// Community script (freely shared snippet), stand-in: setting the desktop wallpaper is the host's; here it is recorded and printed.
using UnityEngine;

public class Wallpaper
{
	public enum Style { Stretched }
	public static string LastPath;

	public static void Set(string path, Style style)
	{
		LastPath = path;
		Debug.Log("Wallpaper set: " + path + " (" + style + ")");
	}
}
