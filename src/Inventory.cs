using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The items the player holds, by id with counts, and how many of each were picked up in the level.
/// Item specs are "id" or "id#count" (ItemParam); lists of them are ';'-separated.
/// </summary>
[System.Serializable]
public class Inventory : MonoBehaviour {
	[System.NonSerialized]
	public static Inventory instance;
	public string preloadedItems = string.Empty;//стартовые предметы уровня (settings@items)
	List<Item> _items = new List<Item>();
	Dictionary<string,int> _collected = new Dictionary<string,int>();
	List<Action> _onAdd = new List<Action>();
	public virtual void Awake(){
		instance=this;
	}
	public virtual void Reset(){
		_items.Clear();
		_collected.Clear();
		preloadedItems=string.Empty;
		UpdateUI();
	}
	public virtual void SetupPreloadedItems(){
		foreach(string s in preloadedItems.Split(';')){
			if(s==string.Empty) continue;
			ItemParam ip=new ItemParam(s);
			Add(ip.id,ip.count<=0?1:ip.count,false);
		}
	}
	/// <summary>
	/// Adds count of the item; picked counts it as collected. The OnAdd listeners are told.
	/// </summary>
	public virtual Item Add(string id, int count, bool picked){
		Item item=Get(id);
		if(item==null){
			item=new Item(id,0);
			_items.Add(item);
		}
		item.count+=count;
		if(picked) _collected[id]=GetCollectedCount(id)+count;
		UpdateUI();
		foreach(Action a in _onAdd.ToArray()) a();
		return item;
	}
	public virtual Item Get(string id){
		foreach(Item i in _items) if(i.id==id && i.count>0) return i;
		return null;
	}
	/// <summary>
	/// Takes the items of a spec list away (count 0 or absent = one).
	/// </summary>
	public virtual void Del(string spec){
		foreach(string s in spec.Split(';')){
			if(s==string.Empty) continue;
			ItemParam ip=new ItemParam(s);
			Item item=Get(ip.id);
			if(item==null) continue;
			item.count-=ip.count<=0?1:ip.count;
			if(item.count<=0) _items.Remove(item);
		}
		UpdateUI();
	}
	/// <summary>
	/// Takes one of the item away.
	/// </summary>
	public virtual void Del(Item item){
		if(item==null) return;
		item.count--;
		if(item.count<=0) _items.Remove(item);
		UpdateUI();
	}
	/// <summary>
	/// Parses the spec; multy is set when the id is a part of a multy-item set of the level.
	/// </summary>
	public virtual ItemParam GetItemParam(string spec){
		ItemParam ip=new ItemParam(spec);
		if(MultyItemPanel.instance)
			foreach(MultyItem m in MultyItemPanel.instance.MultyItems)
				if(m.IndexOf(ip.id)!=-1) ip.multy=true;
		return ip;
	}
	/// <summary>
	/// The panel shows one icon per held item, in a row, with its count.
	/// </summary>
	public virtual void UpdateUI(){
		foreach(Transform t in transform) t.gameObject.SetActive(false);
		for(int i=0;i<_items.Count;i++){
			Transform t=transform.FindChild(_items[i].id);
			if(!t){
				t=new GameObject(_items[i].id).transform;
				t.SetParent(transform);
				((Image)t.gameObject.AddComponent(typeof(Image))).sprite=(Sprite)Resources.Load("Art/Inventory/ui/"+_items[i].id,typeof(Sprite));
				new GameObject("count").AddComponent(typeof(Text)).transform.SetParent(t);
			}
			t.gameObject.SetActive(true);
			t.localPosition=new Vector3(i*70,0,0);
			((Text)t.FindChild("count").GetComponent(typeof(Text))).text=_items[i].count.ToString();
		}
	}
	public virtual int GetCollectedCount(string id){
		int n;
		return _collected.TryGetValue(id,out n)?n:0;
	}
	public virtual void Add_OnAdd(Action a){
		_onAdd.Add(a);
	}
	public virtual void Del_OnAdd(Action a){
		_onAdd.Remove(a);
	}
}
