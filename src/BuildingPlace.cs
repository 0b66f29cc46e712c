/*
 * Implements an empty building slot that holds a set of candidate buildings: each is described by
 * an entry in allowedBuild and instantiated at the same index in buildingsComponent, so the two
 * arrays stay parallel. Start creates every candidate hidden, at the slot's own angle, distance
 * and side. The Prebuild property swaps the slot for one candidate by switching which object is
 * active, and UnitStopWork finishes construction the same way. Spent resources are gathered in
 * restoreCost and refunded when ResetBuilding demolishes a building back to a fresh candidate. The
 * candidate list and prebuilt index are saved and loaded as string attributes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class BuildingPlace : BuildingComponent 
{
	private int prebuild = -1;
	public BuildingShort[] allowedBuild = new BuildingShort[0];
	public BuildingComponent[] buildingsComponent = new BuildingComponent[0];

	public int EditBuilding = -1;

	/// <summary>
	/// Six resource counts, filled by AddSaveResources and DelSaveResources and refunded in
	/// ResetBuilding.
	/// </summary>
	public int[] restoreCost = new int[6];

	/// <summary>
	/// Copies into a new array one slot longer, so each append costs a full copy.
	/// </summary>
	private static T[] Append<T>(T[] arr, T item)
	{
		T[] res = new T[arr.Length + 1];
		arr.CopyTo(res, 0);
		res[arr.Length] = item;
		return res;
	}

	public override void Start ()
	{
		base.Start ();

		buildingsComponent = new BuildingComponent[0];

		foreach(BuildingShort b in allowedBuild) {
			BuildingComponent bc = BuildingsController.instance.Add(b.name);

			SetupBuilding(bc, b);

			if(typeof (EditorController) != null)
				if(EditorController.instance && EditorController.instance.Active)
					EditorController.instance.AddDragBuilding(bc);

			buildingsComponent = Append(buildingsComponent, bc);
		}
		restoreCost = new int[6];
		// SetAttribute stores the loaded index plus 100, so here the field never equals the target
		// and the Prebuild setter does not return early. For build 2 the field holds 102, and
		// Prebuild = 2 first resets the slot through Prebuild = -1, then shows candidate 2.
		if(prebuild >= 0) 
			Prebuild = prebuild - 100;

	}

	public override void OnWayPointConnect()
	{
		// Each candidate takes the slot's waypoint link, so the hidden candidates share the slot's
		// connection.
		foreach(BuildingComponent b in buildingsComponent) 
			b.ConnectedPoint = ConnectedPoint;
	}

	public override void OnWayPointDisconnect()
	{
		foreach(BuildingComponent b in buildingsComponent) 
			b.ConnectedPoint = null;
	}

	public virtual void AddBuilding(BuildingComponent b) //плэйсхолдер используем для записи в xml
	{
		// A null building adds a null entry, so both arrays keep the same length.
		allowedBuild = Append(allowedBuild, !b ? null : XmlController.instance.BuildingShortFromBuilding(b));
		buildingsComponent = Append(buildingsComponent, b);
	}

	public virtual void DelBuilding(int idx) //плэйсхолдер используем для записи в xml
	{
		// Clearing Prebuild first hides any shown candidate and reactivates the slot before the
		// indexes shift.
		Prebuild = -1;

		BuildingShort[] abs = new BuildingShort[0];
		BuildingComponent[] bcs = new BuildingComponent[0];

		// Rebuilds both arrays without index idx and deletes that candidate; an idx out of range
		// removes nothing.
		for(int i = 0; i < buildingsComponent.Length; i++) {
			if (i == idx) {
				if(buildingsComponent[i]) BuildingsController.instance.Del(buildingsComponent[i], false);
			}
			else {
				abs = Append(abs, allowedBuild[i]);
				bcs = Append(bcs, buildingsComponent[i]);
			}
		}

		allowedBuild = abs;
		buildingsComponent = bcs;
	}

	public virtual BuildingShort SetupBuilding(BuildingComponent b)
	{
		BuildingShort res;

		if(!b) res = null;
		else {
			b.ConnectedPoint = ConnectedPoint;
			b.Angle = Angle;
			b.Distance = Distance;
			b.Invert = Invert;
			b.gameObject.active = false;

			b.ConnectedPoint = ConnectedPoint;
			b.buildingPlace = this;
			b.Pos = Pos;

			res = XmlController.instance.BuildingShortFromBuilding(b);
		}

		return res;
	}

	public virtual void SetupBuilding(BuildingComponent b, BuildingShort bs)
	{
		if(!b) return;

		b.ConnectedPoint = ConnectedPoint;
		b.Angle = Angle;
		b.Distance = Distance;
		b.Invert = Invert;
		b.gameObject.active = false;

		b.ConnectedPoint = ConnectedPoint;
		b.buildingPlace = this;
		b.Pos = Pos;

		// An empty, missing or "?" entry is rebuilt from the building's own defaults instead of
		// applied to it, and the rebuilt entry takes its place in allowedBuild.
		if(bs == null || bs.name == string.Empty || bs.name == "?") {
			// IndexOf compares references, so only an entry that is itself in allowedBuild gets
			// replaced.
			int i = System.Array.IndexOf(allowedBuild, bs);
			bs = XmlController.instance.BuildingShortFromBuilding(b);
			if(i >= 0) allowedBuild[i] = bs;
			print("new"); print(bs.name);
		}
		else 
			XmlController.instance.BuildingShortToBuilding(bs, b);
	}

	public virtual void ResetBuilding(BuildingComponent b)
	{
		bgMusic.inst.play("builddestroy");
		 
		(transform.FindChild("building_demolition").GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play();

		Angle = b.Angle;
		Distance = b.Distance;
		Invert = b.Invert;
	
		// The demolished building's slot gets a fresh instance set up from its stored entry,
		// hidden as in Start.
		for(int i = 0; i < buildingsComponent.Length; i++) {
			if(buildingsComponent[i] == b) {
				BuildingsController.instance.Del(b, false);

				BuildingComponent bc = BuildingsController.instance.Add(allowedBuild[i].name);
				SetupBuilding(bc, allowedBuild[i]);

				buildingsComponent[i] = bc;
			}
		}

		// The gathered cost is sent back through UIAnim, and the counter restarts at zero.
		UIAnim.instance.ResourceFlySilent(restoreCost, this, true, 1);
		restoreCost = new int[6];
	}
	#region Overrides

	public override void BuildingIn(GameObject ob)
	{
		base.BuildingIn(ob); 
	}
	
	public override void BuildingOut(GameObject ob)
	{
		// While the build-place panel is open, the slot keeps its hover state.
		if(iUI.instance.buildPlaceUI.active) return;
		base.BuildingOut(ob); 
	}


	public override void BuildingClick(GameObject ob)
	{ 
		base.BuildingClick(ob);
	}
	
	public virtual IEnumerator AnimNoPath(Transform nopath)
	{
		bgMusic.inst.playforce("block_error");
		float sc = .5f;
		float tmr = 0;
		Vector3 scale = nopath.localScale;
		while(tmr < 1) {
			// tmr reaches 1 after about 0.2 s. The scale swells by up to sin(π/2)·0.2·0.5 = 10% at
			// the midpoint and is restored exactly at the end.
			tmr += Time.deltaTime * 5f;
			nopath.localScale = scale + scale * Mathf.Sin(tmr * Mathf.PI) * 0.2f * sc;
			yield return null;
		}
		nopath.localScale = scale;
 
	}

	public override void UnitStopWork(Unit unit)
	{
		// idx walks allowedBuild in step with buildingsComponent, so the selected candidate gets
		// its own stored entry applied as it is shown in place of the slot.
		int idx = 0;
		foreach(BuildingComponent b in buildingsComponent) {
			if(b == selectedBuilding) {
				b.gameObject.active = true;
				b.Angle = Angle;
				b.Distance = Distance;
				b.Invert = Invert;
				
				XmlController.instance.BuildingShortToBuilding(allowedBuild[idx], b);

 			}
			idx++;
		}
		gameObject.active = false;
		GameController.instance.UpdateGameState(GameState.buildingupgrade, selectedBuilding);
		base.UnitStopWork(unit);
	}
	#endregion
	#region Setter / getter

	/// <summary>
	/// a needs at least six entries, each added to the matching slot; DelSaveResources subtracts in
	/// the same way.
	/// </summary>
	public virtual void AddSaveResources(int[] a) { 
		restoreCost[0]  += a[0];
		restoreCost[1]  += a[1];
		restoreCost[2]  += a[2];
		restoreCost[3]  += a[3];
		restoreCost[4]  += a[4];
		restoreCost[5]  += a[5];
	}

	public virtual void DelSaveResources(int[] a) {
		restoreCost[0]  -= a[0];
		restoreCost[1]  -= a[1];
		restoreCost[2]  -= a[2];
		restoreCost[3]  -= a[3];
		restoreCost[4]  -= a[4];
		restoreCost[5]  -= a[5];
	}

	public override string GetInfoDesc()
	{return string.Empty;}

	#endregion


	public override bool SetAttribute(string k, string v) {
		bool res = true;
		switch(k) {
			case "allowed": 
				// An empty value leaves the current list untouched. Entries are split on '*', and
				// one that is not valid JSON becomes an entry named by the raw text, so tavern
				// yields a BuildingShort named tavern.
				if(v == string.Empty) return true;
				BuildingShort[] tpl = new BuildingShort[0];
				foreach(string s in v.Split('*')) {
					try {
						tpl = Append(tpl, JsonMapper.ToObject<BuildingShort>(s));
					}
					catch (System.Exception) {
						tpl = Append(tpl, new BuildingShort());
						tpl[tpl.Length - 1].name = s;
					}
				}
				allowedBuild = tpl; 
				break;
			// The +100 offset is undone in Start.
			case "build": prebuild = UnityScript.Lang.UnityBuiltins.parseInt(v) + 100; break;
			default : res = false;  break;
		}
		return res;
	}

	public override Dictionary<string, string> GetAttributes()
	{
		Dictionary<string, string> res = new Dictionary<string, string>();
		string s = string.Empty;
		// Joins the entries with '*' in the form SetAttribute splits; build is written only when
		// an index is set.
		foreach(BuildingShort bs in allowedBuild) s += (s == string.Empty ? "" : "*") + JsonMapper.ToJson(bs);
		if(s != string.Empty) res["allowed"] = s;
		if(prebuild != -1) res["build"] = prebuild.ToString();
		return res;
	}
	
	bool quiting = false;
	public virtual void OnApplicationQuit()
	{
		quiting = true;
	}
	
	public override void OnDestroy()
	{
		// During shutdown the candidates are left alone; otherwise destroying the slot deletes
		// each of them.
		if(quiting) return;
		foreach(BuildingComponent bc in buildingsComponent)
			if(bc) BuildingsController.instance.Del(bc, false);
	}

	public virtual int Prebuild { 
		get {
			return prebuild;
		}
		set {
			// A value of -1 hides the shown candidate, copies its placement back to the slot and
			// reactivates the slot, while an empty candidate leaves the state unchanged. Any other
			// value first clears the current one, then shows that candidate at the slot's
			// placement and hides the slot. An index past the array is stored but nothing is
			// shown.
			if(value == prebuild) {
				return;
			}
			BuildingComponent bc = null;
			if(value == -1) {
				if(prebuild < buildingsComponent.Length) {
					bc = buildingsComponent[prebuild];
					if(!bc) return;
					Angle = bc.Angle;
					Distance = bc.Distance;
					Invert = bc.Invert;
					bc.gameObject.active = false;
				}

				gameObject.active = true;
				prebuild = -1;
			}
			else {
				if(prebuild != -1) Prebuild = -1;
				prebuild = value;
				if(prebuild >= buildingsComponent.Length) return;
				bc = buildingsComponent[prebuild];
				if(!bc) return;
				bc.Angle = Angle;
				bc.Distance = Distance;
				bc.Invert = Invert;
				bc.gameObject.active = true;
				bc.LateInit();
				gameObject.active = false;
 			}
		}
	}


	public virtual void Main()
	{
	}


}
