using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of the level's multy-item sets (level file multyitems): each set fills up as its
/// parts are picked up (ItemDropped), and a click on a full set crafts the whole item, as
/// CraftingPanel does for recipes.
/// </summary>
[System.Serializable]
public class MultyItemPanel : MonoBehaviour {
	[System.NonSerialized]
	public static MultyItemPanel instance;
	MultyItem[] _multyItems = new MultyItem[0];
	public virtual void Awake(){
		instance=this;
	}
	public virtual MultyItem[] MultyItems{
		get{return _multyItems;}
		set{_multyItems=value;}
	}
	public virtual MultyItem Get(Transform t){
		foreach(MultyItem m in _multyItems) if(t==m.T) return m;
		return null;
	}
	/// <summary>
	/// Returns 0 when t is not a set's frame.
	/// </summary>
	public virtual int GetItemsCount(Transform t){
		MultyItem m=Get(t);
		return m==null?0:m.Items.Length;
	}
	/// <summary>
	/// The item's name next to the hovered set; null hides it.
	/// </summary>
	public virtual void ShowInfo(Transform t){
		Transform panel=Inventory.instance.transform.parent.FindChild("InfoItemCrafted");
		MultyItem m=Get(t);
		panel.active=(m!=null);
		if(m==null) return;
		((Text)panel.GetChild(0).GetComponent(typeof(Text))).text=LanguageManager_js.GetText("UI.Item_"+new ItemParam(m.Name).id);
		panel.position=new Vector3(t.position.x+50,t.position.y,panel.position.z);
	}
	/// <summary>
	/// A full set becomes its item, flying from the frame to the inventory; otherwise an error
	/// sound and a shake.
	/// </summary>
	public virtual void Craft(Transform t){
		MultyItem m=Get(t);
		if(m!=null && m.CollectedAll){
			Transform dropped=((GameObject)Instantiate(Res.instance.prefabItemDropped)).transform;
			Vector3 p=Camera.mainCamera.WorldToScreenPoint(t.position);
			dropped.position=iUI.instance.camUI.camera.ScreenToWorldPoint(p);
			((ItemDropped)dropped.GetComponent(typeof(ItemDropped))).SetItem(m.Name);
			ShowInfo(null);
			List<MultyItem> l=new List<MultyItem>(_multyItems);
			l.Remove(m);
			_multyItems=l.ToArray();
			Destroy(t.gameObject);
		}else{
			bgMusic.inst.playforce("block_error");
			StartCoroutine(iUI.instance.AnimBulk(t.FindChild("frame/fullItemImage"),0.2f,5));
		}
	}
}
