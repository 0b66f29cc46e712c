using System.Collections;
using UnityEngine;

/// <summary>
/// An item flying out of a building (prefab Res.prefabItemDropped). After a short pause it flies to
/// its crafting slot (SetCrafted) and lights it, or to the part of a multy-item set that lacks it,
/// or into the inventory; then it is gone.
/// </summary>
[System.Serializable]
public class ItemDropped : MonoBehaviour {
	[System.NonSerialized]
	public Transform ItemOwned;//слот рецепта, который этот предмет заполнит
	string _item;
	public virtual void SetItem(string item){
		_item=item;
		SpriteRenderer s=(SpriteRenderer)GetComponentInChildren(typeof(SpriteRenderer));
		if(s) s.sprite=(Sprite)Resources.Load("Art/Inventory/ui/"+new ItemParam(item).id,typeof(Sprite));
		StartCoroutine(Fly());
	}
	public virtual void SetCrafted(Transform slot){
		ItemOwned=slot;
	}
	public virtual IEnumerator Fly(){
		float tmr=0;
		while(tmr<1){
			tmr+=Time.deltaTime;
			yield return null;
		}
		Vector3 from=transform.position;
		Vector3 to=ItemOwned?ItemOwned.position:Inventory.instance.transform.position;
		to.z=from.z;
		tmr=0;
		while(tmr<1){
			tmr+=Time.deltaTime*2;
			transform.position=Vector3.Lerp(from,to,tmr);
			yield return null;
		}
		Collect();
		Destroy(gameObject);
	}
	public virtual void Collect(){
		string id=new ItemParam(_item).id;
		if(ItemOwned){
			ItemOwned.FindChild("on").active=true;
			// slot = <frame>/Container/ribbon/items/partN
			CraftingPanel.instance.Collect(ItemOwned.parent.parent.parent.parent);
			GameController.instance.UpdateGameState(GameState.itemcraftcollect,this,id);
			return;
		}
		if(MultyItemPanel.instance)
			foreach(MultyItem m in MultyItemPanel.instance.MultyItems)
				if(m.Collect(id)){
					GameController.instance.UpdateGameState(GameState.itemcraftcollect,this,id);
					return;
				}
		Item item=Inventory.instance.Add(id,1,true);
		GameController.instance.UpdateGameState(GameState.itempickup,item);
	}
}
