/*
 * Serializable plain record of a building's name, level, skin and string-valued settings, with
 * level cap and skin defaulting to -1.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BuildingShort
{
	public string name;
	public int level;
	public int levelmax = -1;
	public int skin = -1;
	public bool altresgenanim;
	public string message;
	public string messagetypecoins;
	public string itemneed;
	public string items;
	public string workpoints;
	public string clouds;
	public string drop;
	public string exchangeresources;
	public string secretitem;
	/// <summary>
	/// Unity's built-in serializer does not serialize Dictionary fields, so this map is not filled
	/// by it.
	/// </summary>
	public Dictionary<string, string> additionalParams;
	public string fire;
}
