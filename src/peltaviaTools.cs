using UnityEngine;

/// <summary>
/// The dialogue's helpers; the same as axiTools.
/// </summary>
public static class peltaviaTools {
	public static void Lock(bool b){
		axiTools.Lock(b);
	}
	public static void SetLayerRecursively(GameObject ob, int layer){
		axiTools.SetLayerRecursively(ob,layer);
	}
}
