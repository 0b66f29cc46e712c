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
	public GameObject prototype;// the prototype of a building without a prefab (CreateBuilding)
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
	/// A prototype for a building that has a config but no prefab: a copy of the prototype with one skin
	/// holding Level0..Level(n-1), which show the image, and a click box _colliders/c0; the component is the
	/// game class named like the building where there is one, else a plain BuildingComponent. Init is
	/// left to the caller (BuildingsController.Add).
	/// </summary>
	public virtual GameObject CreateBuilding(Building b, string imagepath){
		GameObject ob=(GameObject)Instantiate(prototype);
		ob.name=b.Name;
		Transform skin=ob.transform.Find("_skins/prototype");
		Sprite s=(Sprite)Resources.Load(imagepath,typeof(Sprite));
		for(int i=0;i<b.Levels;i++) ((SpriteRenderer)skin.Find("Level"+i).GetComponent(typeof(SpriteRenderer))).sprite=s;
		BoxCollider box=(BoxCollider)skin.Find("_colliders/c0").GetComponent(typeof(BoxCollider));
		// A blank image has no size: the box is then the prototype's 100 px.
		box.size=s && s.rect.width>0?new Vector3(s.rect.width,s.rect.height,1):new Vector3(100,100,1);
		System.Type t=System.Type.GetType(b.Name);
		ob.AddComponent(t!=null && t.IsSubclassOf(typeof(BuildingComponent))?t:typeof(BuildingComponent));
		// Tillian's house: its recipe slots UI/0..2 and the two ingredient slots of UI/mini are clicked.
		if(t==typeof(TillianHouse)) foreach(string p in new string[]{"UI/0","UI/1","UI/2","UI/mini/0","UI/mini/1"}) ob.transform.Find(p).gameObject.AddComponent(typeof(clickable));
		return ob;
	}
}
