/*
 * Tracks one collectible set: a named item plus the part names that make it up, with a collected
 * flag per part. The constructor spawns a UI prefab under the shared panel, stacks it below the
 * existing entries and shows the item's image. Collect and the Collected setter change flags and
 * then call CheckFX, which plays the frame particle effect once every flag is true and stops it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public  class MultyItem  {
	private string _name = "";
	private string[] _items;
	private bool[] _collected;
	private bool _picked = false;
	private Transform _t;

	public MultyItem (string name, string[] items){
		_name = name;
		_items = items;
		_picked = false;
		// Starts with one false flag per part, index-aligned with _items.
		_collected = new bool[_items.Length];
		_t = null;
		Transform tItem = ((GameObject)GameObject.Instantiate(Res.instance.multyItem)).transform;
		tItem.SetParent(MultyItemPanel.instance.transform);
		// Each entry sits 70 units lower per existing panel entry: with 2 entries in MultyItems
		// the new one goes to y = -40.
		tItem.localPosition = new Vector3(0,100- MultyItemPanel.instance.MultyItems.Length*70,-1);
		_t = tItem;

		Sprite image = (Sprite)Resources.Load("Art/Inventory/ui/"+new ItemParam(_name).id, typeof(Sprite));
		(tItem.FindChild("frame/fullItemImage").GetComponent(typeof(Image)) as Image).sprite = image;
		(tItem.FindChild("frame/fx").GetComponent(typeof(ParticleSystem)) as ParticleSystem).renderer.sortingLayerName = "ui";
		(tItem.FindChild("frame/fx/stars").GetComponent(typeof(ParticleSystem)) as ParticleSystem).renderer.sortingLayerName = "ui";
	}
	public virtual bool[] Collected{
		get{return _collected;}
		set{
			_collected = value;
			CheckFX();
		}
	}
	public virtual string[] Items{
		get{return _items;}
		set{
			_items = value;
			bool[] newCollected  = new bool[0];
			for(int i=0;i<_items.Length;++i){
				// Keeps the old flag for each index that still exists and pads new slots with
				// false; 3 flags with 5 items become the 3 old flags plus 2 false, while shrinking
				// drops the tail.
				if(_collected.Length>i) newCollected = (bool[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(bool), newCollected, new bool[]{_collected[i]});
				else newCollected = (bool[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(bool), newCollected, new bool[1]);
			}
			_collected = newCollected;
		}
	}
	public virtual int IndexOf(string value){
		for(int i=0;i<_items.Length;++i){
			if(_items[i]==value) return i;
		}
		return -1;
	}
	public virtual bool Collect(string value){
		for(int i=0;i<_items.Length;++i){
			// Marks only the first matching part not yet collected, so a name listed twice needs
			// two calls; returns false when no such slot is left.
			if(_items[i]==value && !_collected[i]) {
			_collected[i]=true;
			CheckFX();
			return true;
			}
		}
		return false;
	}
	public virtual string Name{
		get{return _name;}
		set{_name = value;}
	}
	public virtual bool Picked{
		get{return _picked;}
		set{_picked = value;}
	}
	public virtual Transform T{
		get{return _t;}
		set{_t = value;}
	}
	public virtual void setAllImages(){
		Sprite image = (Sprite)Resources.Load("Art/Inventory/ui/"+new ItemParam(_name).id, typeof(Sprite));
		(_t.FindChild("frame/fullItemImage").GetComponent(typeof(Image)) as Image).sprite = image;
	}
	public virtual bool CollectedAll{
		get{
			bool allCollected = true;
			// An empty flag list counts as all collected.
			foreach(bool b in Collected) if(!b) allCollected=false;
			return allCollected;
		}
	}
	public virtual void CheckFX(){
		if(CollectedAll) (_t.FindChild("frame/fx").GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play();
		else (_t.FindChild("frame/fx").GetComponent(typeof(ParticleSystem)) as ParticleSystem).Stop();
	}
}
