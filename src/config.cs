/*
 * Holds global settings as statics: cursor and cheat flags, volumes starting at 75, fullscreen and
 * intro options, and enums for platform and graphics pack.
 */
using System;

public static class config {
	[NonSerialized]public static bool CustomCursor;
	[NonSerialized]public static bool cheater;
	[NonSerialized]public static bool cheatmode;
	[NonSerialized]public static int volSnd = 75;
	[NonSerialized]public static int volMuz = 75;
	[NonSerialized]public static int volVoi = 75;
	[NonSerialized]public static bool FullScreen = true;
	[NonSerialized]public static bool showIntro = true;
	
	[System.Serializable]
	public enum platformType {
		WindowsEditor,
		Windows,
		Mac,
		iPad,
		iPhone,
		Android,
	}
	
	[System.Serializable]
	public enum graficPackType {
		lowRes,
		hiRes,		
	}

}
