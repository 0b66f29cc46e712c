/// <summary>
/// An item spec "id" or "id#count" (LevelParam.DelGiveItem writes "id#(count-1)"). Without a count
/// the count is 0, which callers read as one. multy is set by Inventory.GetItemParam for parts of a
/// multy-item set, which are given all at once.
/// </summary>
[System.Serializable]
public class ItemParam {
	public string id;
	public int count;
	public bool multy;
	public ItemParam(string spec){
		string[] s=(spec==null?string.Empty:spec).Split('#');
		id=s[0];
		count=s.Length>1?UnityScript.Lang.UnityBuiltins.parseInt(s[1]):0;
	}
}
