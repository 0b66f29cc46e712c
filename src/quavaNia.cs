/// <summary>
/// Small array helper.
/// </summary>
public static class quavaNia {
	public static bool Contains(cinemaTypes[] a, cinemaTypes v){
		return System.Array.IndexOf(a,v)>=0;
	}
}
