/*
 * Keeps the scene's list of placed buildings and the table of prefab links used to create them,
 * and runs the lookups, deletion effects and highlight animations that act on that list. Awake
 * publishes the component as the static instance and fills prefabLinks from the "links" text
 * resource plus XML configs in StreamingAssets. Add resolves a name against those links,
 * instantiates it under Root and appends it to buildings, while Del removes it again and notifies
 * GameController. The queries scan buildings in insertion order, and the arrays grow or shrink by
 * building new copies through ArrayAdd and ArrayRemove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
[System.Serializable]
public class BuildingsController : MonoBehaviour {
	/// <summary>
	/// HighlightObject swaps every child SpriteRenderer to one of these two materials: the default
	/// one when highlighting is off, the highlight one when it is on.
	/// </summary>
	public Material SpriteDefaultMaterial;
	public Material SpriteHighlightMaterial;
	/// <summary>
	/// HighlightObject samples this each frame from 0 to 1.2 seconds to set the grey level of
	/// _TintColor.
	/// </summary>
	public AnimationCurve HighlightCurve;
	//
	private Transform _root;
	/// <summary>
	/// Add appends to this array, and Del and Clear drop entries from it; the index-based lookups
	/// depend on its order.
	/// </summary>
	private BuildingComponent[] buildings = new BuildingComponent[0]; // for optimization
	/// <summary>
	/// Resource paths, one per line of the links asset, plus entries prefixed with '*' for
	/// buildings known only from XML configs.
	/// </summary>
	private string[] prefabLinks = new string[0];
	//
	private BuildingComponent[] animBulks = new BuildingComponent[0];
	/// <summary>
	/// Guards Add's single retry: it is zero on the first attempt and set to one before the
	/// recursive call, so a second miss falls back to AddFromConfig and resets it.
	/// </summary>
	private int AddCallStack = 0;
	/// <summary>
	/// SlowBulk sets this, AnimBulk reads it when it starts, and every AnimBulk run clears it when
	/// it ends.
	/// </summary>
	private bool slowAnim=false;
	//
	public BuildingComponent mousein,mouseout;
	private BuildingComponent ownui;

	[System.NonSerialized]
	public static BuildingsController instance;

	/// <summary>
	/// The static instance and the links are set here, so Add works as soon as other scripts start
	/// calling it.
	/// </summary>
	public virtual void Awake () {
		instance=this;
		LoadPrefabLinks();
	}
	public virtual void OnApplicationQuit() {
		SavePrefabLinks();	
	}
	
	public virtual void Start () {
	}
	
	/// <summary>
	/// Compares each ConnectedPoint with wp by reference and returns the first match, or null when
	/// wp is null or nothing matches.
	/// </summary>
	public virtual BuildingComponent GetConnected(WayPoint wp) // check if point is connected with building
	{
		BuildingComponent result=null;
		if (wp!=null)
		for (var i=0;i<buildings.Length;i++)
		{
			if (buildings[i].ConnectedPoint!=null)
			if (buildings[i].ConnectedPoint==wp)
				{result=buildings[i];break;}
		}
		return result;
	}
	// root
	public virtual Transform Root
	{
		get {
			// The lookup needs an object at the absolute path /Level/Buildings. Unity's null check
			// repeats it if the cached transform was destroyed.
			if (!_root) _root=GameObject.Find("/Level/Buildings").transform;
			return _root;
		}
		
	}
	
	/// <summary>
	/// Destroys the objects and empties the list without the Delete, DelCircle and game-state
	/// notification that Del performs.
	/// </summary>
	public virtual void Clear()
	{
		foreach (BuildingComponent b in buildings)
			Destroy(b.gameObject);
		buildings=new BuildingComponent[0];
	}
	
	public virtual BuildingComponent[] Buildings // for optimization
	{
		get {return buildings;}
	}
	
	/// <summary>
	/// Both helpers return a new array and leave the input untouched, so callers must assign the
	/// result back. ArrayRemove drops only the first equal item.
	/// </summary>
	private static T[] ArrayAdd<T>(T[] array, T item) {
		var list = new List<T>(array);
		list.Add(item);
		return list.ToArray();
	}
	private static T[] ArrayRemove<T>(T[] array, T item) {
		var list = new List<T>(array);
		list.Remove(item);
		return list.ToArray();
	}
	
	/// <summary>
	/// UpdateState runs only while the building is not on fire. UpdateCloud runs only when the
	/// current level has cloud settings with a positive Period, which requires Level to be a valid
	/// index into LevelParams.
	/// </summary>
	public virtual void UpdateBuildings() {
		foreach (BuildingComponent b in Buildings) {
			if (b.UpdateState!=null) if (!b.Fire) b.UpdateState();
			if (b.building.LevelParams[b.Level].cloud!=null)
				if (b.building.LevelParams[b.Level].cloud.Period>0)
					b.UpdateCloud();
		}
	}
	/// <summary>
	/// Matches name against the text after the last slash of each link, for example Buildings/farm
	/// matches farm. Only links starting with Buildings/ or *Buildings/ are loaded.
	/// </summary>
	public virtual BuildingComponent Add(string name) {
		var result=null as BuildingComponent;
		var links = prefabLinks;
		for (var j=0;j<links.Length;j++) 
		{
			var l = links[j];
			if (l==string.Empty) continue;
			var n = l;
			var slash = n.LastIndexOf("/");
			// A link with no slash can never match a name.
			if (slash==-1) continue;
			n = n.Substring(slash+1);
			var prefixAt = l.IndexOf("Buildings/");
			if (name==n)
			if (prefixAt==0 || prefixAt==1) {
				// For *Buildings/farm, prefixAt is 1, so the '*' is stripped both locally and in
				// the array; later lookups then see prefixAt 0 and load it directly from
				// Resources.
				if (prefixAt==1) l=links[j]=l.Substring(1);
				try {
					var ob = (GameObject)Resources.Load(l,typeof(GameObject));
					if (ob) result = (BuildingComponent)((GameObject)Instantiate(ob)).GetComponent(typeof(BuildingComponent));
					else {
						// A matching link whose resource is missing reloads the links and retries
						// once. If the retry also misses, the building is built from its XML
						// config instead.
						RefreshPrefabLinks();
						if (AddCallStack==0) {
							AddCallStack++;
							return Add(name);
						} else {
							result = AddFromConfig(name);
							AddCallStack=0;
							break;
						}
					}
				} 
				catch (System.Exception e) {print (e);}
				// The scan stops at the first matching link, whether the load succeeded or threw;
				// a caught exception is printed and leaves result null.
				break;
			}
		}
		// Null here covers three cases: no matching link, a failed load, or a prefab without a
		// BuildingComponent. The caller gets null and nothing is registered.
		if (!result) {
			Debug.LogWarning(string.Format("Здание {0} не найдено",name));
			return null;
		}
		// Naming, parenting and registering come before Init, so Init already sees the building
		// under Root and in Buildings.
		result.name=name;
		result.transform.SetParent(Root);
		buildings=ArrayAdd(buildings, result);
		result.Init();
		return result;
	}
	/// <summary>
	/// Builds a building through EditorController, using a fixed placeholder image path when the
	/// config gives none. Parenting and registration are left to Add.
	/// </summary>
	public virtual BuildingComponent AddFromConfig(string name)
	{
		var b = XmlController.instance.LoadBuildingConfig(name);
		if (b.imagepath==string.Empty) b.imagepath="Art/BuildingsPrototype/boxes/b1";
		var ob = EditorController.instance.CreateBuilding(b,b.imagepath);
		ob.name=name;
		return (BuildingComponent)ob.GetComponent(typeof(BuildingComponent));
	}
	/// <summary>
	/// Clears activeBuilding and removes the building from the list before the buildingdelete
	/// notification, so listeners see the updated list. With anim set, the colliders are disabled
	/// and OnBuildingDel takes over; the object is not destroyed here.
	/// </summary>
	public virtual void Del(BuildingComponent building, bool anim) { //
		if (building.Delete!=null) building.Delete();
		if (building.circle) building.DelCircle();
		buildings = ArrayRemove(buildings, building);
		if (GameController.instance.activeBuilding==building) GameController.instance.activeBuilding=null;
		GameController.instance.UpdateGameState(GameState.buildingdelete,building);
		if (!anim) Destroy(building.gameObject);
		else {
			foreach (Collider c in building.GetComponentsInChildren(typeof(Collider))) c.enabled=false;
			building.OnBuildingDel();
		}
	}
	/// <summary>
	/// Performs the same teardown as animated Del, but the building stays in the buildings array
	/// and OnBuildingDel is not called.
	/// </summary>
	public virtual void DelMove(BuildingComponent building, MoveComponent move) { //
		if (building.Delete!=null) building.Delete();
		if (building.circle) building.DelCircle();
		if (GameController.instance.activeBuilding==building) GameController.instance.activeBuilding=null;
		GameController.instance.UpdateGameState(GameState.buildingdelete,building);
		foreach (Collider c in building.GetComponentsInChildren(typeof(Collider))) c.enabled=false;
	}
	
	/// <summary>
	/// A MoveComponent takes precedence over the name list. The four resource names shrink with
	/// Bulk, and every other building fades.
	/// </summary>
	public virtual DelAnimType SelectDelAnim(BuildingComponent building) {
		if ((MoveComponent)building.GetComponent(typeof(MoveComponent))) return DelAnimType.Move;
		switch (building.building.Name) {
		case "FOOD": case "restree": case "resWater": case "resCrystal":
			return DelAnimType.Bulk;
		}
		return DelAnimType.Fade;
	}
	/// <summary>
	/// Move has no case here, so a moving building gets no coroutine from this method.
	/// </summary>
	public virtual void DelAnim(BuildingComponent building) {
		var anim = SelectDelAnim(building);
		switch (anim) {
		case DelAnimType.Bulk: StartCoroutine(DelAnimBulk(building));break;
		case DelAnimType.Fade: StartCoroutine(DelAnimFade(building));break;
		}
	}
	
	/// <summary>
	/// For about one second, lowers either _Cutoff or the alpha from 1 toward 0, then destroys the
	/// object. Only the first non-empty renderer kind is animated, checked in this order: skinned
	/// meshes, meshes (only when ob3D is set), tk2d sprites, Unity sprites.
	/// </summary>
	public virtual IEnumerator DelAnimFade(BuildingComponent building) 
	{
		DelFX(building);		
		var skinnedMeshes = building.transform.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		var meshes = building.ob3D ? building.transform.GetComponentsInChildren(typeof(MeshRenderer)) : new Component[0];
		var k2d = building.transform.GetComponentsInChildren(typeof(tk2dSprite));
		var meshes2d = building.transform.GetComponentsInChildren(typeof(SpriteRenderer));
		float tmr=0;
		float cutoff;
		while (tmr<1) {
			tmr+=Time.deltaTime;
			if (skinnedMeshes.Length>0) {
				foreach (SkinnedMeshRenderer smr in skinnedMeshes)
					if (smr.material.HasProperty("_Cutoff")) smr.material.SetFloat("_Cutoff", 1-tmr);
					else {
						// At tmr 0.25 the alpha is 0.75. On the last frame tmr can pass 1, which
						// makes the value slightly negative just before destruction.
						cutoff = (1-tmr);
						var col = smr.material.color;
						col.a = cutoff;
						smr.material.color = col;
					}
			} else if (meshes.Length>0) {
				foreach (MeshRenderer mr in meshes) 
					if (mr.material.HasProperty("_Cutoff")) mr.material.SetFloat("_Cutoff", 1-tmr);
					else {
						cutoff = (1-tmr);
						var col = mr.material.color;
						col.a = cutoff;
						mr.material.color = col;
					}
			} else if (k2d.Length>0) {
				foreach (tk2dSprite tksr in k2d) {
					cutoff = (1-tmr);
					var col = tksr.color;
					col.a = cutoff;
					tksr.color = col;
				}
			} else if (meshes2d.Length>0) {
				foreach (SpriteRenderer tksr in meshes2d) {
					cutoff = (1-tmr);
					var col = tksr.color;
					col.a = cutoff;
					tksr.color = col;
				}
			}
			yield return null;
		}
		Destroy(building.gameObject);
	}
	public virtual void DelFX(BuildingComponent b) {
		GameObject FX=null;
		switch (b.building.Name) {
		case "FOOD":
		case "restree":
		case "resWater":
		case "woodblock":
			break;
		case "":
			break;
		}
		if (FX) {
			var ob = ((GameObject)Instantiate(FX)).transform;
			// The effect is placed at PosBuilding and removed after two seconds.
			ob.position=(Vector3)b.PosBuilding;
			Destroy(ob.gameObject,2f);
		}
	}
	/// <summary>
	/// Runs four times faster than the fade, about a quarter second; scale lerps toward half size
	/// with a sine bump that peaks at twice half size, e.g. at tmr=0.5 the target is endScale*3.
	/// </summary>
	public virtual IEnumerator DelAnimBulk(BuildingComponent building) 
	{
		DelFX(building);
		var t=building.transform;
		float tmr=0;
		var startScale = t.localScale;
		var endScale = t.localScale/2;
		var sprs = building.transform.GetComponentsInChildren(typeof(SpriteRenderer));
		while (tmr<1) {
			// At 60 frames per second, tmr reaches 1 in about 15 frames.
			tmr+=Time.deltaTime*4;
			// The transform and sprites are checked each frame because they may be destroyed while
			// the coroutine runs.
			if (t) t.localScale=Vector3.Lerp(startScale,endScale*(1+Mathf.Sin(tmr*Mathf.PI)*2),tmr);
			foreach (SpriteRenderer spr in sprs)
				if (spr) 
				{
					var c=spr.color;
					c.a=(1-tmr);
					spr.color=c;
				}
			yield return null;
		}
		Destroy(building.gameObject);
	}
	
	/// <summary>
	/// Gives b's position among buildings of exactly the same runtime type, in list order: with
	/// [House A, Farm, House B], House B gets 1. Returns -1 when b is not registered.
	/// </summary>
	public virtual int GetBuildingIndex(BuildingComponent b ){
		var n=0;
		foreach (BuildingComponent bl in Buildings) if (bl.GetType()==b.GetType()) {
			if (bl==b) return n;
			n++;
		}
		return -1;
	}
	/// <summary>
	/// Counts only buildings that share both the type and the building name. GetBuildingByIndex
	/// resolves by name alone, so the two agree when all buildings of one name have the same type.
	/// </summary>
	public virtual int GetBuildingIndex2(BuildingComponent b ){
		var n=0;
		foreach (BuildingComponent bl in Buildings) if (bl.GetType()==b.GetType() && bl.building.Name==b.building.Name) {
			if (bl==b) return n;
			n++;
		}
		return -1;
	}
	public virtual BuildingComponent GetBuildingByIndex(string b, int i ){
		var n=0;
		foreach (BuildingComponent bl in Buildings) if (bl.building.Name==b) {
			if (n==i) return bl;
			n++;
		}
		return null;
	}
	/// <summary>
	/// Requires an exact type match, so subclasses of b are not returned.
	/// </summary>
	public virtual BuildingComponent GetBuilding(System.Type b ) {
		foreach (BuildingComponent bl in Buildings) if (bl.GetType()==b) return bl;
		return null;
	}
	public virtual BuildingComponent[] GetBuildings(System.Type b, int level) {
		var buildings = new BuildingComponent[0];
		foreach (BuildingComponent bl in Buildings) if (bl.GetType()==b && bl.Level==level) 
			buildings=ArrayAdd(buildings,bl);
		return buildings;
	}
	/// <summary>
	/// Checks each level's Item up to and including the current level, skipping empty ones. For
	/// Level 1, LevelParams 0 and 1 are checked and 2 onward are skipped. For each non-matching
	/// level, the current level's GiveItems are also checked, and a null array counts as empty.
	/// </summary>
	public virtual BuildingComponent GetBuildingByItem(string i) {
		foreach (BuildingComponent bl in Buildings) {
			var n=0;
			foreach (LevelParam l in bl.building.LevelParams) {
				var item = l.Item;
				if (n++>bl.Level) continue;
				if (item==string.Empty) continue;
				if (new ItemParam(item).id==i) return bl;
				foreach (GiveItem gi in bl.building.LevelParams[bl.Level].GiveItems ?? new GiveItem[0])
					if (new ItemParam(gi.Name).id==i) return bl;
			}
		}
		return null;
	}
	/// <summary>
	/// Collects buildings that have a positive Give2 value in at least one slot where res is also
	/// positive, so both arrays need six entries. For example, res {0,5,0,0,0,0} picks every
	/// building with Give2[1] above 0.
	/// </summary>
	public virtual BuildingComponent[] GetBuildingsByRes(int[] res) {
		var rslt = new BuildingComponent[0];
		foreach (BuildingComponent bl in Buildings) {
			var b2g = bl.Give2;
			if (b2g.Length==6 && System.Array.TrueForAll(b2g, v => v==0)) continue;
			if ((res[0]>0 && b2g[0]>0) || (res[1]>0 && b2g[1]>0) || (res[2]>0 && b2g[2]>0)
				|| (res[3]>0 && b2g[3]>0) || (res[4]>0 && b2g[4]>0) || (res[5]>0 && b2g[5]>0)
				) rslt=ArrayAdd(rslt,bl);
		}
		return rslt;
	}
	/// <summary>
	/// Unlike GetBuildingByItem, every level's Item is checked regardless of the current level, and
	/// empty items are not skipped.
	/// </summary>
	public virtual BuildingComponent[] GetBuildingsByItem(string item) {
		var rslt = new BuildingComponent[0];
		foreach (BuildingComponent bl in Buildings) {
			foreach (LevelParam l in bl.building.LevelParams) {
				var i = l.Item;
				if (new ItemParam(i).id==item)
					rslt=ArrayAdd(rslt,bl);
				else
				foreach (GiveItem gi in bl.building.LevelParams[bl.Level].GiveItems ?? new GiveItem[0])
					if (new ItemParam(gi.Name).id==item)
						rslt=ArrayAdd(rslt,bl);
			}
		}
		return rslt;
	}
	public virtual int CountOf(BuildingComponent b ) {
		var n=0;
		foreach (BuildingComponent bl in Buildings) 
			if (bl.building.Name==b.building.Name) n++;
		return n;
	}
	public virtual int CountOf(string b ) {
		var n=0;
		foreach (BuildingComponent bl in Buildings) 
			if (bl.building.Name==b) n++;
		return n;
	}
	/// <summary>
	/// b itself matches its own level, so a building with no others of its name gives true.
	/// </summary>
	public virtual bool AllBuildingSameLevel(BuildingComponent b ) {
		var rslt = true;
		foreach (BuildingComponent bl in Buildings) 
			if (bl.building.Name==b.building.Name)
				{if (b.Level==bl.Level) continue; rslt=false;}
		return rslt;
	}
	/// <summary>
	/// True when no building with b's name is below b's level.
	/// </summary>
	public virtual bool AllBuildingSameOrAboveLevel(BuildingComponent b ) {
		var rslt = true;
		foreach (BuildingComponent bl in Buildings) 
			if (bl.building.Name==b.building.Name)
				{if (b.Level<=bl.Level) continue; rslt=false;}
		return rslt;
	}
	public virtual void SavePrefabLinks() {
	}
	/// <summary>
	/// The split pattern matches \r and \n separately inside a Windows line ending, which produces
	/// empty strings that the empty check discards. Each .xml file in StreamingAssets/Configs gets
	/// a '*' link unless a link already ends with /name or the name is tempBuilding. Both the links
	/// resource and the folder must exist.
	/// </summary>
	public virtual void LoadPrefabLinks() {
		var links = (TextAsset)Resources.Load("links",typeof(TextAsset));
		var lines = Regex.Split(links.text,"\n|\r|\r\n");
		prefabLinks = new string[0];
		
		foreach (string l in lines) if (l!=string.Empty)
			prefabLinks=ArrayAdd(prefabLinks,l);
		var di = new DirectoryInfo(Application.streamingAssetsPath+"/Configs/");
		var ls = di.GetFiles();
		foreach (FileInfo f in ls) {
			var gn = f.Name.Replace(f.Extension,string.Empty);
			if (f.Extension == ".xml") {
				bool linked = false;
				foreach (string o in prefabLinks) 
					if (o.EndsWith("/"+gn)) linked = true;
				if (!linked && gn!="tempBuilding" ) 
					AddConfigLink(f);
			}
		}
	}
	/// <summary>
	/// The rebuild starts from an empty list, so runtime additions that do not come from the
	/// resource or a config file are dropped, along with Add's in-place rewrites.
	/// </summary>
	public virtual void RefreshPrefabLinks() {
		SavePrefabLinks();
		LoadPrefabLinks();
	}
	public virtual void AddPrefabLink(string s) {
		prefabLinks=ArrayAdd(prefabLinks,s);
	}
	/// <summary>
	/// Stores '*' plus the category (Buildings/ by default) plus the building's name attribute. The
	/// null resolver stops external resources from being fetched. Malformed XML is logged and
	/// skipped, but a missing config or building node, or a missing name attribute, throws.
	/// </summary>
	public virtual void AddConfigLink(FileInfo file)
	{
		var xml = new XmlDocument();
		xml.XmlResolver = null;
		try {
			xml.Load(file.FullName);
		} catch (XmlException e) {
			Debug.LogWarning(e);
			return;
		}
		var config = xml.SelectSingleNode("config");
		string category = "Buildings/";
		var node = config.SelectSingleNode("building").Attributes.GetNamedItem("category");
		if (node!=null) category = node.Value;
		prefabLinks=ArrayAdd(prefabLinks,"*"+category+config.SelectSingleNode("building").Attributes.GetNamedItem("name").Value);
	}
	public virtual void AddConfigLink(string s)
	{
		prefabLinks=ArrayAdd(prefabLinks,"*"+s);
	}
	public virtual string[] PrefabLinks
	{
		get {return prefabLinks;}
	}
	public virtual void AnimBulk(BuildingComponent b) {
		StartCoroutine(AnimBulk(b,true));
	}
	/// <summary>
	/// With sc at 0.5, the scale peaks 10% above the start at tmr 0.5. The pulse lasts 0.2 seconds
	/// normally, or 0.5 seconds after SlowBulk. The exact start scale is restored at the end.
	/// </summary>
	public virtual IEnumerator AnimBulk(BuildingComponent b,bool snd) {
		if (DontBulk(b)) yield break;
		var sc=.5f;
		if (axiTools.Contains(animBulks, b)) yield break;
		if (snd) bgMusic.inst.playforce("block_error",2);
		animBulks=ArrayAdd(animBulks,b);
		var timerScaler = !slowAnim ? 5f : 2f;
		float tmr=0;
		var t=b.transform;
		var scale = t.localScale;
		while (tmr<1) {
			tmr+=Time.deltaTime*timerScaler;
			t.localScale=scale+scale*Mathf.Sin(tmr*Mathf.PI)*0.2f*sc;
			
			yield return null;
		}
		t.localScale=scale;
		animBulks = ArrayRemove(animBulks, b);
		slowAnim=false;
	}
	public virtual bool DontBulk(BuildingComponent b) {
		var result = false;
		switch (b.building.Name) {
		case "hayStack":result=true;break;
		case "TillianHouse":
			if (b.Level==1) result=true;
			break;
		}
		return result;
	}
	/// <summary>
	/// The lower-cased name decides the outcome: resource names slow the next pulse and play the
	/// click sound, berry bushes and water sources only play the sound, and fields play it above
	/// Level 1. Every other name returns false.
	/// </summary>
	public virtual bool SlowBulk(BuildingComponent b) {
		slowAnim=false;
		switch (b.building.Name.ToLower()) {
		case "resalchemy" :case "rescoin" :case "rescrystal" :case "resfood" :case "resgold" :
		case "restree" :case "reswater" :case "tree" :
			slowAnim=true;
			bgMusic.inst.play("click_resource_sound");
			break;
		case "berrybush" :case "watersource" :
			bgMusic.inst.play("click_resource_sound");
			break;
		case "field" :
			if (b.Level>1) bgMusic.inst.play("click_resource_sound");
			break;
		}
		return slowAnim;
	}
	public virtual bool IsStatusIcon(BuildingComponent b) {
		var rslt = false;
		switch (b.building.Name.ToLower()) {
		case "main" :
		case "farm" :case "sawmill" :case "well" :
		case "mine" :case "bank" :case "laboratory" :
		case "house" :case "workerhouse" :case "bigworkerhouse" :case "barrack" :case "hospital" :case "tavern" :case "theatre" :case "market" :
		case "flowerbed" :case "garden" :case "canteen":
		case "l26_traderhouse" :
		case "l40_treasurehouse" :
			rslt=true;
			break;
		}
		return rslt;
	}
	public virtual void UpdateStatusIcons() {
		foreach (BuildingComponent b in Buildings) if (b.StatusIcon) b.UpdateStatusIcon();
	}
	
	/// <summary>
	/// When hl is false, this only restores the default material. When highlighting, the tint runs
	/// for 1.2 seconds, and then a new coroutine is started that swaps the default material back.
	/// </summary>
	public virtual IEnumerator HighlightObject(GameObject ob, bool hl) {
		SpriteRenderer spr=null;
		var sprs = ob.GetComponentsInChildren(typeof(SpriteRenderer));
		foreach (SpriteRenderer spr2 in sprs) {
			spr=spr2;
			spr.material = !hl ? SpriteDefaultMaterial : SpriteHighlightMaterial;
		}
		if (!hl) yield break;
		float color=0;
		float tmr=0;
		while (tmr<1.2f) {
			tmr+=Time.deltaTime;
			color = HighlightCurve.Evaluate(tmr);
			foreach (SpriteRenderer spr2 in sprs) {
				spr=spr2;
				if (spr) spr.material.SetColor("_TintColor",new Color(color,color,color,0.5f));
			}
			yield return null;
		}
		_HighlightObject(ob,false);
	}
	public virtual void _HighlightObject(GameObject ob, bool hl) {
		StartCoroutine(HighlightObject(ob,hl));
	}
	
	/// <summary>
	/// Swaps only materials whose name starts with Sprites-Default or ObjectsDefault when turning
	/// on, or with ObjectsHighlight when turning off, and leaves other materials alone. The tint is
	/// a fixed 0.7 grey with no animation.
	/// </summary>
	public virtual void HighlightObject2(GameObject ob, bool hl) 	{
		SpriteRenderer spr = null;
		var sprs = ob.GetComponentsInChildren(typeof(SpriteRenderer));
		foreach (SpriteRenderer spr2 in sprs) {
			spr = spr2;
			if (!spr) continue;
			if ((hl && (spr.material.ToString().IndexOf("Sprites-Default")==0 || spr.material.ToString().IndexOf("ObjectsDefault")==0))
				|| (!hl && spr.material.ToString().IndexOf("ObjectsHighlight")==0)) {
				spr.material = (!hl ? SpriteDefaultMaterial : SpriteHighlightMaterial);
				if (hl) spr.material.SetColor("_TintColor",new Color(0.7f,0.7f,0.7f,1));
			}
		}
	}
	
	public virtual void CreateStatusIcons() {
		foreach (BuildingComponent b in Buildings) b.CreateStatusIcons();
	}
	/// <summary>
	/// Waits for the cinematic to finish, then overlays the Level0 to Level2 sprites of the Main
	/// building with additive copies. Over two seconds, their alpha follows |sin(3πt)|·0.5, giving
	/// three flashes, and then the overlays are destroyed. A missing LevelN/spr child throws.
	/// </summary>
	public virtual IEnumerator HighlightMain() {
		while (CinemaController.instance.IsPlaying) yield return null;
		BuildingComponent b = GetBuilding(typeof(Main));
		if (!b) yield break;
		var go = new GameObject[0];
		var hl = new SpriteRenderer[0];
		for (var n=0;n<3;n++) {
			var ob = new GameObject("hl");
			go=ArrayAdd(go,ob);
			var h = (SpriteRenderer)ob.AddComponent(typeof(SpriteRenderer));
			hl=ArrayAdd(hl,h);
			var img = b.transform.FindChild("Level"+n+"/spr");
			ob.transform.parent=img;
			ob.transform.localPosition=Vector3.zero;
			ob.transform.localScale=Vector3.one;
			h.sprite=((SpriteRenderer)img.GetComponent(typeof(SpriteRenderer))).sprite;
			h.material=Res.instance.MaterialMaskedAdd;
		}
		float tmr=0;
		while (tmr<1) {
			tmr += Time.deltaTime*0.5f;
			foreach (SpriteRenderer h in hl) 
				if (h) {
					var c = h.color;
					c.a=Mathf.Abs(Mathf.Sin(tmr*Mathf.PI*3))*0.5f;
					h.color=c;
				}
			yield return null;
		}
		foreach (GameObject ob in go)
			if (ob) Destroy(ob);
	}

	public virtual BuildingComponent OwnUI{
		get {return ownui;}
		set {ownui = value;}
	}
	/// <summary>
	/// Only the panel recorded in OwnUI is hidden; nothing happens when none is set.
	/// </summary>
	public virtual void CloseBuildingUI() {
		if (ownui) ownui.ShowUI=false;
	}
	public virtual void onPauseChange(bool pause) {
		foreach (BuildingComponent b in Buildings) b.onPauseChange(pause);
	}
}
