/*
 * Describes an item to hand out, priced either by a six-element cost array or by the name of
 * another item.
 */
using UnityEngine;

[System.Serializable]
public class GiveItem
{
	[SerializeField] private string _name;
	[SerializeField] private int[] _cost;
	[SerializeField] private string _costitem;
	
	/// <summary>
	/// 0 when built with a cost array, 1 when built with a cost item name; no setter changes it, so
	/// the Cost and CostItem setters leave the pricing form as it was.
	/// </summary>
	[SerializeField] private int costtype = 0;
	
	public GiveItem(string name, int[] cost)
	{
		_name = name;
		_cost = cost;
		costtype = 0;
	}
	public GiveItem(string name, string costitem)
	{
		_name = name;
		_costitem = costitem;
		costtype = 1;
	}

	public virtual int CostType
	{
		get {return costtype;}
	}
	
	public virtual string Name
	{
		get {return _name;}
		set {_name = value;}
	}
	
	public virtual int[] Cost
	{
		get {return _cost;}
		set 
		{
			if(value == null || value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter item cost!");
				return;
			}
			_cost = value;
		}
	}
	
	public virtual string CostItem
	{
		get {return _costitem;}
		set {_costitem = value;}
	}
}
