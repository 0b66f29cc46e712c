using UnityEngine;

/// <summary>
/// The in-game level editor (F12 when GameModes.EditorDisabled is off) and the level's road
/// texture settings (settings@road = "texture:thickness:blur"). While it is active the level stands
/// still and every building can be dragged with the mouse: a building on a waypoint keeps its point
/// and takes the new distance and angle, a free one takes the new position, as LevelSave writes them.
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
	System.Collections.Generic.List<dragable> drags=new System.Collections.Generic.List<dragable>();
	public virtual bool Active{
		get{return _active;}
		set{
			_active=value;
			if(value) OnEnable();
			else Reset();
		}
	}
	/// <summary>
	/// The buildings' click boxes stop dragging.
	/// </summary>
	public virtual void Reset(){
		foreach(dragable d in drags) if(d) d.freezed=d.dragDisable=true;
		drags.Clear();
	}
	/// <summary>
	/// With the editor on, every building of the level can be dragged.
	/// </summary>
	public virtual void OnEnable(){
		if(!Active || !BuildingsController.instance) return;
		foreach(BuildingComponent b in BuildingsController.instance.Buildings) AddDragBuilding(b);
	}
	/// <summary>
	/// A line from each building's anchor to the building.
	/// </summary>
	public virtual void OnDrawGizmos1(){
		System.Collections.Generic.List<Line> l=new System.Collections.Generic.List<Line>();
		foreach(BuildingComponent b in BuildingsController.instance.Buildings){
			Line a=new Line();
			a.from=b.Pos;
			a.to=b.transform.position;
			l.Add(a);
		}
		lines.instance.Gizmos_DrawLine(l.ToArray(),Color.yellow);
	}
	/// <summary>
	/// The building's click boxes drag the whole building; where it is dropped is kept (Drop).
	/// </summary>
	public virtual void AddDragBuilding(BuildingComponent b){
		foreach(BoxCollider c in b.Colliders){
			dragable d=(dragable)c.GetComponent(typeof(dragable));
			d.freezed=d.dragDisable=false;
			d.target=b.transform;
			d.OnUp=delegate{Drop(b);};
			drags.Add(d);
		}
	}
	/// <summary>
	/// Takes the building's place into its data: distance and angle from its waypoint, else its anchor.
	/// </summary>
	public virtual void Drop(BuildingComponent b){
		Vector2 p=b.transform.position;
		if(b.ConnectedPoint==null){
			b.Pos=b.Pos+p-b.PosBuilding;
			return;
		}
		Vector2 d=p-b.Pos;
		b.Distance=Mathf.RoundToInt(d.magnitude);
		b.Angle=Mathf.RoundToInt(Mathf.Atan2(d.x*(b.Invert?-1:1),d.y)*Mathf.Rad2Deg);
	}
	/// <summary>
	/// The editor's tools: the building's config written back (Configs/&lt;name&gt;.xml), and the
	/// localization skeleton of every config (configs.txt).
	/// </summary>
	public virtual void SaveBuildingConfig(BuildingComponent b){
		XmlController.instance.SaveBuildingConfig(b.building, new string[] { b.building.category, b.building.imagepath });
	}
	public virtual void CreateTxt(){
		new ConfigsExporter().CreateTxt();
	}
	/// <summary>
	/// A prototype for a building that has a config but no prefab: a copy of the prototype with one skin
	/// holding Level0..Level(n-1), which show the image, and a click box _colliders/c0; the component is the
	/// game class named like the building where there is one, else a plain BuildingComponent, with the pieces its
	/// prefab held that the class reads. Init is left to the caller (BuildingsController.Add).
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
		// Else the class named like the category's last folder, e.g. Buildings/BonusBuilding/ for Coffeemaker.
		if(t==null) t=System.Type.GetType(System.IO.Path.GetFileName(b.category.TrimEnd('/')));
		ob.AddComponent(t!=null && t.IsSubclassOf(typeof(BuildingComponent))?t:typeof(BuildingComponent));
		// Tillian's house: its recipe slots UI/0..2 and the two ingredient slots of UI/mini are clicked.
		if(t==typeof(TillianHouse)) foreach(string p in new string[]{"UI/0","UI/1","UI/2","UI/mini/0","UI/mini/1"}) ob.transform.Find(p).gameObject.AddComponent(typeof(clickable));
		// The cauldron's prefab holds an animated fire, which it switches on above level 0.
		if(t==typeof(L06_kotel)) ob.transform.Find("fire").gameObject.GetComponent(typeof(Animator));
		// The workshops' own panel: the add, release and upgrade buttons, each animated and with the "inact" mark of a disabled one.
		if(t==typeof(Farm)||t==typeof(Sawmill)||t==typeof(Mine)||t==typeof(Well)||t==typeof(Bank)) foreach(string n in new string[]{"btn_add","btn_del","btn_up"}){
			Transform btn=ob.transform.Find("UI/"+n);
			btn.GetComponent(typeof(UnityEngine.UI.Button)); btn.GetComponent(typeof(Animator)); btn.Find("inact");
		}
		// The chest's two skins: the bare chest (skin 0) and the chest under leaves (skin 1).
		if(t==typeof(Gold)){ skin.name="chest"; Transform leaf=((GameObject)Instantiate(skin.gameObject)).transform; leaf.name="leaf"; leaf.SetParent(skin.parent); }
		// The torn bush's animated model, whose clip ends in animationEnd.
		if(t==typeof(L09_tornBush)) ob.transform.Find("model").gameObject.AddComponent(typeof(L09_tornBushAnim)).GetComponent(typeof(Animator));
		return ob;
	}
}
