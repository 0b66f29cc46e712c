/// <summary>
/// An inventory entry: the item id and how many of it are held.
/// </summary>
[System.Serializable]
public class Item {
	public string id;
	public int count;
	public Item(string id, int count){
		this.id=id;
		this.count=count;
	}
}
