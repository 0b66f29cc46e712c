using UnityEngine;

/// <summary>
/// The in-game level editor (F12 when GameModes.EditorDisabled is off) and the level's road
/// texture settings (settings@road = "texture:thickness:blur"). The editor's own tools are not
/// written yet: Reset, OnEnable, OnDrawGizmos1 and AddDragBuilding do nothing.
/// </summary>
[System.Serializable]
public class EditorController : MonoBehaviour {
	[System.NonSerialized]
	public static EditorController instance;
	public bool TexturePath = false;//дорога рисуется по точкам
	public string TexturePathSecondTexture = string.Empty;//текстура дороги (Path/road/<name>.jpg)
	public int TexturePathThikness = 8;
	public int TexturePathBlur = 4;
	bool _active = false;
	public virtual void Awake(){
		instance=this;
	}
	public virtual bool Active{
		get{return _active;}
		set{_active=value;}
	}
	public virtual void Reset(){
	}
	public virtual void OnEnable(){
	}
	public virtual void OnDrawGizmos1(){
	}
	public virtual void AddDragBuilding(BuildingComponent b){
	}
	/// <summary>
	/// A prototype for a building that has a config but no prefab: children Level0..Level(n-1)
	/// showing the image, and a click box _colliders/c0. Init is left to the caller
	/// (BuildingsController.Add).
	/// </summary>
	public virtual GameObject CreateBuilding(Building b, string imagepath){
		GameObject ob=new GameObject(b.Name);
		Sprite s=(Sprite)Resources.Load(imagepath,typeof(Sprite));
		for(int i=0;i<b.Levels;i++){
			GameObject l=new GameObject("Level"+i);
			l.transform.SetParent(ob.transform);
			((SpriteRenderer)l.AddComponent(typeof(SpriteRenderer))).sprite=s;
		}
		GameObject cs=new GameObject("_colliders");
		cs.transform.SetParent(ob.transform);
		GameObject c0=new GameObject("c0");
		c0.transform.SetParent(cs.transform);
		BoxCollider box=(BoxCollider)c0.AddComponent(typeof(BoxCollider));
		if(s) box.size=new Vector3(s.rect.width,s.rect.height,1);
		ob.AddComponent(typeof(BuildingComponent));
		return ob;
	}
}
