using UnityEngine;

/// <summary>
/// Renders the road mask: the road links drawn as quads into a texture, which
/// GameController.UpdateTexturePath(Texture2D) blurs into the background's _FilTex.
/// </summary>
[System.Serializable]
public class GLPath : MonoBehaviour {
	[System.NonSerialized]
	public static GLPath instance;
	// Same size as the level's 1366 px wide background layout.
	const int width = 1366;
	const int height = 768;
	public virtual void Awake(){
		instance=this;
	}
	/// <summary>
	/// path holds pairs of points (WayPointsController.GetRoadPath). A point's pathRadius, when
	/// set, replaces the thickness there; pathDx/pathDy shift the road from the point.
	/// </summary>
	public virtual void RenderGLpath(WayPoint[] path, int thickness){
		RenderTexture rt=new RenderTexture(width,height,0);
		RenderTexture prev=RenderTexture.active;
		RenderTexture.active=rt;
		lines.instance.lineMaterial.SetPass(0);
		GL.Begin(7);//GL.QUADS
		GL.Color(Color.white);
		for(int i=0;i+1<path.Length;i+=2){
			WayPoint a=path[i],b=path[i+1];
			Vector2 pa=a.Pos+new Vector2(a.pathDx,a.pathDy);
			Vector2 pb=b.Pos+new Vector2(b.pathDx,b.pathDy);
			Vector2 d=pb-pa;
			if(d.magnitude==0) continue;
			Vector2 n=new Vector2(-d.y,d.x)/d.magnitude;
			float ra=(a.pathRadius>0?a.pathRadius:thickness)/2f;
			float rb=(b.pathRadius>0?b.pathRadius:thickness)/2f;
			GL.Vertex(pa+new Vector2(n.x*ra,n.y*ra));
			GL.Vertex(pb+new Vector2(n.x*rb,n.y*rb));
			GL.Vertex(pb-new Vector2(n.x*rb,n.y*rb));
			GL.Vertex(pa-new Vector2(n.x*ra,n.y*ra));
		}
		GL.End();
		Texture2D tex=new Texture2D(width,height);
		tex.ReadPixels(new Rect(0,0,width,height),0,0);
		tex.Apply();
		RenderTexture.active=prev;
		Destroy(rt);
		GameController.instance.UpdateTexturePath(tex);
	}
}
