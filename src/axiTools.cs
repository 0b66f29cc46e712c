using UnityEngine;

/// <summary>
/// Studio helpers: headings, array search, colours, layers, a global input lock, a screen quad.
/// </summary>
public static class axiTools {
	static Transform _lock;
	/// <summary>
	/// Heading from a to b in degrees, 0 = up (+y), 90 = right (+x), in 0..360.
	/// </summary>
	public static float Angle(Vector2 a, Vector2 b){
		float r=(float)(System.Math.Atan2(b.x-a.x,b.y-a.y)*180/System.Math.PI);
		return r<0?r+360:r;
	}
	public static bool Contains(UnityScript.Lang.Array a, object o){
		foreach(object x in a) if(object.Equals(x,o)) return true;
		return false;
	}
	/// <summary>
	/// Colours the sprites and the mesh vertices of the object and its children.
	/// </summary>
	public static void SetColor(GameObject ob, Color32 c){
		Color col=new Color(c.r/255f,c.g/255f,c.b/255f,c.a/255f);
		foreach(SpriteRenderer s in ob.GetComponentsInChildren(typeof(SpriteRenderer))) s.color=col;
		foreach(tk2dBaseSprite s in ob.GetComponentsInChildren(typeof(tk2dBaseSprite))) s.color=col;
		foreach(MeshFilter f in ob.GetComponentsInChildren(typeof(MeshFilter))){
			Color[] cs=new Color[f.mesh.vertices.Length];
			for(int i=0;i<cs.Length;i++) cs[i]=col;
			f.mesh.colors=cs;
		}
	}
	public static void SetLayerRecursively(GameObject ob, int layer){
		ob.layer=layer;
		foreach(Transform t in ob.transform) SetLayerRecursively(t.gameObject,layer);
	}
	/// <summary>
	/// Hides the object by turning off its renderers (it stays active).
	/// </summary>
	public static void Hide(GameObject ob){
		foreach(Renderer r in ob.GetComponentsInChildren(typeof(Renderer))) r.enabled=false;
	}
	/// <summary>
	/// Global input lock: while locked, clickManager passes clicks to nothing. Calls nest and must
	/// pair.
	/// </summary>
	public static void Lock(bool b){
		if(b){
			if(!_lock) _lock=new GameObject("inputLock").transform;
			clickManager.instance.Lock(_lock);
		}else clickManager.instance.Unlock();
	}
	/// <summary>
	/// Makes the object's MeshFilter mesh a w x h quad with its lower left corner at (x, y),
	/// uv 0..1, white vertex colours.
	/// </summary>
	public static void CreateMesh(GameObject ob, int w, int h, int x, int y){
		Mesh m=((MeshFilter)ob.GetComponent(typeof(MeshFilter))).mesh;
		m.Clear();
		m.vertices=new Vector3[]{new Vector3(x,y,0),new Vector3(x+w,y,0),new Vector3(x,y+h,0),new Vector3(x+w,y+h,0)};
		m.uv=new Vector2[]{new Vector2(0,0),new Vector2(1,0),new Vector2(0,1),new Vector2(1,1)};
		m.triangles=new int[]{0,2,1,2,3,1};
		m.normals=new Vector3[]{new Vector3(0,0,-1),new Vector3(0,0,-1),new Vector3(0,0,-1),new Vector3(0,0,-1)};
		m.colors=new Color[]{Color.white,Color.white,Color.white,Color.white};
	}
}
