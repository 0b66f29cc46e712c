/// <summary>
/// Drives short on-screen feedback over buildings: dropped resource and item pickups, rising
/// "+amount" popups, hint toggles and a per-building message marker. ResourceFly and
/// ResourceFlySilent start one coroutine per resource type with a positive amount. Each coroutine
/// spawns pooled drop objects through InstantiateRes, then shows a rising popup stacked above
/// earlier popups on the same building. The stackposition list holds one entry per live popup, so
/// Count gives the stack height used for the offset. MessageAdd, MessageUpdate and MessageDel share
/// a child named "!Message" as their marker, and Awake publishes the component through the static
/// instance.
/// </summary>
[System.Serializable]
public class UIAnim : UnityEngine.MonoBehaviour {
	[System.NonSerialized]
	public static UIAnim instance;
	/// <summary>
	/// Holds one entry per popup that is still rising, so a building appears once for each of its
	/// active popups. Each entry is removed when its popup ends.
	/// </summary>
	private UnityScript.Lang.Array stackposition;
	/// <summary>
	/// Holds dropped-resource objects for reuse. It grows by one whenever no inactive entry exists
	/// and never shrinks.
	/// </summary>
	private UnityEngine.GameObject[] pool_Resources;
	public UIAnim() {
		this.stackposition = new UnityScript.Lang.Array();
		this.pool_Resources = new UnityEngine.GameObject[0];
	}
	/// <summary>
	/// Other code reaches this component through instance, so Awake must run before those calls.
	/// </summary>
	public new virtual void Awake() { instance = this; }
	public new virtual void ResourceFly(int[] a, BuildingComponent building) { this.ResourceFly(a, building, false); }
	public new virtual void ResourceFly(int[] a, BuildingComponent building, bool drop) { this.ResourceFly(a, building, drop, 1); }
	public new virtual void ResourceFly(int[] a, BuildingComponent building, bool drop, int perOneAmount) {
		System.Int32 resType = 0;
		{
			// The array index is the resource type, and zero or negative amounts are skipped. Each
			// remaining type runs as its own coroutine with sound on.
			for (; resType < a.Length; resType++) if (a[resType] > 0) this.StartCoroutine_Auto(this.ResourceFly(resType, a[resType], building, drop, true, perOneAmount));
		}
	}
	public new virtual void ResourceFlySilent(int[] a, BuildingComponent building, bool drop, int perOneAmount) {
		System.Int32 resType = 0;
		{
			// Works like ResourceFly but passes sound as false to the dropped objects.
			for (; resType < a.Length; resType++) if (a[resType] > 0) this.StartCoroutine_Auto(this.ResourceFly(resType, a[resType], building, drop, false, perOneAmount));
		}
	}
	public new virtual void ItemFly(string item, BuildingComponent building) {
		if (!building) return;
		UnityEngine.Transform dropped = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(global::Res.instance.prefabItemDropped)).transform;
		UnityEngine.Vector2 pos = building.PosBuilding;
		// Converts the building's world position to screen space with the main camera, then into
		// the UI camera's world space, so the drop appears over the building on the UI layer.
		pos = (UnityEngine.Vector2)UnityEngine.Camera.mainCamera.WorldToScreenPoint(pos);
		pos = (UnityEngine.Vector2)iUI.instance.camUI.camera.ScreenToWorldPoint(pos);
		dropped.position = pos;
		UnityEngine.Transform crafted;
		// Places the item 5 units toward the camera from the building's z.
		dropped.position = new UnityEngine.Vector3(dropped.position.x, dropped.position.y, building.transform.position.z - 5);
		// When the item is a crafting item, the returned transform is handed to the dropped
		// object.
		crafted = CraftingPanel.instance.isCraftingItem(item);
		((ItemDropped)dropped.GetComponent(typeof(ItemDropped))).SetItem(item);
		if (crafted) ((ItemDropped)dropped.GetComponent(typeof(ItemDropped))).SetCrafted(crafted);
	}
	public new virtual System.Collections.IEnumerator ResourceFly(int resType, int amount, BuildingComponent building, bool drop, bool sound, int perOneAmount) {
		if (!building) yield break;
		System.Int32 i = 0;
		{
			if (drop) {
				// Uses integer division: amount 7 with perOneAmount 2 spawns 3 drops. An amount
				// below perOneAmount spawns none, yet the popup below still shows the full amount.
				for (; i < amount / perOneAmount; i++) {
					// The first drop gets no delay, and each later one gets a random delay of up
					// to 0.4.
					UnityEngine.Transform rd = this.InstantiateRes().transform;
					UnityEngine.Vector2 pos = building.PosBuilding;
					pos = (UnityEngine.Vector2)UnityEngine.Camera.mainCamera.WorldToScreenPoint(pos);
					pos = (UnityEngine.Vector2)iUI.instance.camUI.camera.ScreenToWorldPoint(pos);
					rd.position = pos;
					rd.position = new UnityEngine.Vector3(rd.position.x, rd.position.y, -9000);
					((ResDropped)rd.GetComponent(typeof(ResDropped))).Init(resType, sound, i <= 0 ? 0 : UnityEngine.Random.value * 0.4f, perOneAmount);
				}
			}
		}
		UnityEngine.GameObject r = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(global::Res.instance.prefabResourceInc);
		r.transform.parent = building.transform;
		// Count runs before this popup is added. The first popup on a building therefore sits at
		// offset 0, and a third one, with two still active, sits 100 higher.
		r.transform.position = building.InfoPos + new UnityEngine.Vector2(0, this.Count(building) * 50);
		r.transform.localPosition = new UnityEngine.Vector3(r.transform.localPosition.x, r.transform.localPosition.y, -100);
		this.stackposition.Add(building);
		UnityEngine.TextMesh txt = (UnityEngine.TextMesh)r.transform.FindChild("num").GetComponent(typeof(UnityEngine.TextMesh));
		txt.text = "+" + amount;
		// The first child of "num" gets the same text as a second layer.
		txt = (UnityEngine.TextMesh)txt.transform.GetChild(0).GetComponent(typeof(UnityEngine.TextMesh));
		txt.text = "+" + amount;
		System.String[] sprites = new string[] {
			"wood",
			"food",
			"crystal",
			"water",
			"alchemy",
			"coin"
		};
		UnityEngine.SpriteRenderer img = (UnityEngine.SpriteRenderer)r.transform.FindChild("img").GetComponent(typeof(UnityEngine.SpriteRenderer));
		// resType indexes this list, so it must be 0 to 5 (wood through coin).
		img.sprite = (UnityEngine.Sprite)UnityEngine.Resources.Load("Art/ResoursesUI/" + sprites[resType], typeof(UnityEngine.Sprite));
		img.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 1);
		System.Single tmr = 0;
		// The popup rises 20 units per second for about 2 seconds, roughly 40 units in all. The
		// loop ends early if the popup is destroyed elsewhere.
		while (!(tmr >= 2) && r) {
			tmr += UnityEngine.Time.deltaTime;
			r.transform.localPosition = new UnityEngine.Vector3(r.transform.localPosition.x, r.transform.localPosition.y + (UnityEngine.Time.deltaTime * 20), r.transform.localPosition.z);
			yield return null;
		}
		if (r) UnityEngine.Object.Destroy(r.gameObject);
		// Removes only one occurrence of the building, so the count for its other live popups
		// stays correct.
		this.stackposition.Remove(building);
	}
	public new virtual System.Collections.IEnumerator GoldFly(int amount, BuildingComponent building) {
		if (!building) yield break;
		UnityEngine.GameObject r = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(global::Res.instance.prefabGold);
		r.transform.parent = building.transform;
		// Uses a fixed offset of 50 and is not tracked in stackposition, so gold popups never
		// stack.
		r.transform.position = building.InfoPos + new UnityEngine.Vector2(0, 50);
		UnityEngine.UI.Text txt = (UnityEngine.UI.Text)r.GetComponent(typeof(UnityEngine.UI.Text));
		txt.text = "+" + amount;
		System.Single tmr = 0;
		while (!(tmr >= 2) && r) {
			tmr += UnityEngine.Time.deltaTime;
			r.transform.localPosition = new UnityEngine.Vector3(r.transform.localPosition.x, r.transform.localPosition.y + (UnityEngine.Time.deltaTime * 20), r.transform.localPosition.z);
			yield return null;
		}
		if (r) UnityEngine.Object.Destroy(r.gameObject);
	}
	public new virtual int Count(BuildingComponent b) {
		int count = 0;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.stackposition);
		{
			while (enumerator.MoveNext()) {
				object current = enumerator.Current;
				// Only BuildingComponent entries are ever added, so the cast below normally
				// applies without coercion.
				if (!(current is BuildingComponent)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(BuildingComponent));
				BuildingComponent item = (BuildingComponent)current;
				if (item == b) count++;
			}
		}
		return count;
	}
	public new virtual void AnimUpgrade(BuildingComponent b) {
		System.String name = b.building.Name.ToUpper();
		// The name is compared after upper-casing, so any casing of resgen skips the animation.
		if (name == "RESGEN") return;
		this.StartCoroutine_Auto(BuildingsController.instance.AnimBulk(b, false));
	}
	public new virtual bool isNeutral(BuildingComponent b) {
		System.String name = b.building.Name;
		// Returns true only on an exact, case-sensitive match with one of the listed names.
		return name == "Arch" || name == "Barn" || name == "BuildingPlace" || name == "crowd" || name == "Farm" || name == "GhostArtist" || name == "GhostDog" || name == "glass" || name == "GriffinPlace" || name == "hayStack" || name == "HealerHouse" || name == "Jin" || name == "Kotelok" || name == "l04_hut" || name == "L04_river_bett" || name == "L04BigRock" || name == "L05_oldman" || name == "L06_field" || name == "L06_kotel" || name == "L07_cage" || name == "L07_gate" || name == "L08_Altar" || name == "L08_BrokenTower" || name == "L08_seal" || name == "L09_tornBush" || name == "L10_dam" || name == "L12_placeForAerin" || name == "metalBridge" || name == "Mine" || name == "PitWithBone" || name == "PitWithTrainToy" || name == "Sawmill" || name == "Smithy" || name == "Swamp" || name == "Tillian" || name == "TillianHouse" || name == "watertower" || name == "Well" || name == "worker_house" || name == "WorkerHouse";
	}
	public new virtual void HintShow(UnityEngine.Transform hint) {
		hint.gameObject.SetActive(true);
		iUI.instance.CursorOverUI = true;
	}
	public new virtual void HintHide(UnityEngine.Transform hint) {
		hint.gameObject.SetActive(false);
		// Hiding any hint clears the flag, even if another hint is still shown.
		iUI.instance.CursorOverUI = false;
	}
	public new virtual UnityEngine.GameObject pool_Resources_GetFree() {
		UnityEngine.GameObject ui = null;
		System.Int32 i = 0;
		UnityEngine.GameObject[] pool = this.pool_Resources;
		int length = pool.Length;
		{
			// Skips null slots and returns the first inactive object, or null when none is free.
			for (; i < length; i++) if (pool[i] && !pool[i].active) {
				ui = pool[i];
				break;
			}
		}
		return ui;
	}
	public new virtual UnityEngine.GameObject InstantiateRes() {
		UnityEngine.GameObject res = this.pool_Resources_GetFree();
		UnityEngine.GameObject result;
		if (res) {
			res.SetActive(true);
			result = res;
		}
		else {
			res = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(global::Res.instance.prefabResourceDropped);
			this.pool_Resources = (UnityEngine.GameObject[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(UnityEngine.GameObject), this.pool_Resources, new UnityEngine.GameObject[] {res});
			result = res;
		}
		return result;
	}
	public new virtual void MessageAdd(BuildingComponent building) {
		if (!building) return;
		// An existing marker means a message is already shown, so no duplicate is created.
		if (building.transform.FindChild("!Message")) return;
		UnityEngine.GameObject message = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(global::Res.instance.Message);
		message.transform.parent = building.transform;
		// Uses the current level's MessagePos as the local offset when it is non-zero, otherwise
		// the building's origin.
		if (building.building.LevelParams[building.Level].MessagePos != UnityEngine.Vector2.zero) message.transform.localPosition = UnityEngine.Vector2.zero + building.building.LevelParams[building.Level].MessagePos; else message.transform.localPosition = UnityEngine.Vector2.zero;
		message.transform.localPosition = new UnityEngine.Vector3(message.transform.localPosition.x, message.transform.localPosition.y, -10);
		message.name = "!Message";
		this.MessageUpdate(building);
	}
	public new virtual void MessageUpdate(BuildingComponent building) {
		if (!building) return;
		if (!building.transform.FindChild("!Message")) return;
		UnityEngine.Transform message = building.transform.FindChild("!Message");
		if (building.building.LevelParams[building.Level].MessageTypeCoins) {
			// Children 0 and 1 are two message variants, and MessageTypeCoins selects child 1.
			message.transform.GetChild(0).active = false;
			message.transform.GetChild(1).active = true;
		}
		else {
			message.transform.GetChild(0).active = true;
			message.transform.GetChild(1).active = false;
		}
	}
	public new virtual void MessageDel(BuildingComponent building) {
		if (!building) return;
		// Clears the stored position and Message flag for the building's current level only.
		building.building.LevelParams[building.Level].MessagePos = UnityEngine.Vector2.zero;
		building.building.LevelParams[building.Level].Message = false;
		UnityEngine.Transform message = building.transform.FindChild("!Message");
		// Unity defers Destroy to the end of the frame, so a MessageAdd in the same frame still
		// finds the old marker and returns.
		if (message) UnityEngine.Object.Destroy(message.gameObject);
	}
}
