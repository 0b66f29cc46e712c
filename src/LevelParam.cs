/*
 * Stores the settings for one building level: cost, give and drop amounts as six-element int
 * arrays, time and unit data, item names, lists of given items, secret items, exchanges, work and
 * fire points, a Cloud of texts and message placement. Most members are plain accessors over
 * serialized fields; the amount-array setters check length and log a warning instead of assigning
 * bad input. The Del methods rebuild their arrays through UnityScript's Array, and DelGiveItem
 * first consults the shared Inventory instance so that a stacked, non-multy item is counted down
 * by renaming instead of being removed.
 */
using UnityEngine;

[System.Serializable]
public class LevelParam 
{
    [SerializeField] private bool				_accessible = true;
    /// <summary>
    /// Each amount array holds six entries, the length the Cost, Give and Drop setters insist on.
    /// </summary>
    [SerializeField] private int[]				_cost = new int[6] {0, 0, 0, 0, 0, 0};
	[SerializeField] private int[]				_give = new int[6] {0, 0, 0, 0, 0, 0};
	[SerializeField] private int[]				_drop = new int[6] {0, 0, 0, 0, 0, 0};
	[SerializeField] private int				_time = 4;
	[SerializeField] private UnitType			_unit = UnitType.worker;
	[SerializeField] private string				_unitanim = "";
    [SerializeField] private bool				_delete = true;
    [SerializeField] private bool				_walkthrough = false;
    [SerializeField] private int				_cursor = -1;
    [SerializeField] private string				_item = "";
    [SerializeField] private string				_itemNeedHard = "";
    [SerializeField] private string				_itemNeed = "";
    [SerializeField] private GiveItem[]			_giveitem = new GiveItem[0];

    [SerializeField] private WorkPoint[]		_workPoints = new WorkPoint[0];
	[SerializeField] private ExchangeResource[] _exchangeResource = new ExchangeResource[0];
	[SerializeField] private GiveSecretItem[]	_givesecretitem = new GiveSecretItem[0];
	[SerializeField] private Cloud				_cloud;
	[SerializeField] private bool				_message = false;
	[SerializeField] private bool				_messageTypeCoins = false;
	[SerializeField] private Vector2 			_messagePos;
	[SerializeField] private bool				_canFire = false;
	[SerializeField] private int				_fireAgain = 0;
	[SerializeField] private WorkPoint[]		_firePoints = new WorkPoint[0];

	public virtual bool Accessible
	{
		get { return _accessible; }
		set { _accessible = value; }			
	}
	public virtual int[] Cost
	{
		get {return _cost;}
		set 
		{	
			if(value == null || value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter cost!");
				return;
			}
			_cost = value;
		}
	}

	public virtual int Time
	{
		get {return _time;}
		set {_time = value;}
	}
	
	public virtual UnitType Unit
	{
		get {return _unit;}
		set {_unit = value;}
	}
	
	public virtual string UnitAnim
	{
		get {return _unitanim;}
		set {_unitanim = value;}
	}

	public virtual string Item
	{
		get {return _item;}
		set {_item = value;}
	}
	
	public virtual string ItemNeedHard
	{
		get {return _itemNeedHard;}
		set {_itemNeedHard = value;}
	}

	public virtual string ItemNeed
	{
		get {return _itemNeed;}
		set {_itemNeed = value;}
	}

	public virtual bool Delete
	{
		get {return _delete;}
		set {_delete = value;}
	}

	public virtual bool Walkthrough
	{
		get {return _walkthrough;}
		set {_walkthrough = value;}
	}
	
	public virtual int Cursor
	{
		get {return _cursor;}
		set {_cursor = value;}
	}

	public virtual int[] Give
	{
		get {return _give;}
		set 
		{
			if(value == null) 
			{
				Debug.LogWarning("Wrong parameter give!");
				return;
			}

			// A four-element array is padded with two zeros before the length check, so {5, 0, 2,
			// 1} becomes {5, 0, 2, 1, 0, 0}; Array.Resize makes a new array, so the caller's array
			// keeps four entries.
			if(value.Length == 4) System.Array.Resize(ref value, 6);
			
			if(value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter give!");
				return;
			}

			_give = value;
		}
	}
	
	public virtual int[] Drop
	{
		get {return _drop;}
		set 
		{	
			if(value == null || value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter drop!");
				return;
			}
			_drop = value;
		}
	}

	public virtual GiveItem[] GiveItems
	{
		get {return _giveitem;}
		set {_giveitem = value;}
	}

	public virtual GiveSecretItem[] GiveSecretItems
	{
		get {return _givesecretitem;}
		set {_givesecretitem = value;}
	}

	public virtual void DelGiveItem(GiveItem item)
	{
		// The item's stack data is looked up in the shared Inventory instance by the item's
		// current name.
		ItemParam ip = Inventory.instance.GetItemParam(item.Name);
		if(ip.count > 1)
		{
			if(!ip.multy)
			{
				// A stacked non-multy item stays in the array and its name is rewritten to the id,
				// '#', and one less than the count; id "x" with count 3 becomes "x#2".
				item.Name = ip.id + "#" + (ip.count-1);
				return;
			}
		}
		// In every other case the entry is removed by converting to a UnityScript Array, removing
		// it there and converting back to a GiveItem array.
		var arr = (UnityScript.Lang.Array)_giveitem;
		arr.Remove(item);
		_giveitem = (GiveItem[])arr.ToBuiltin(typeof(GiveItem));
		// An emptied list becomes null, not the empty array ClearItems leaves, so code reading
		// GiveItems afterwards sees null.
		if(_giveitem.Length == 0) _giveitem = null;
	}

	public virtual void ClearItems()
	{
		_giveitem = new GiveItem[0];
	}

	public virtual WorkPoint[] WorkPoints
	{
		get {return _workPoints;}
		set {_workPoints = value;}
	}
	
	public virtual void DelWorkPoint(WorkPoint point)
	{
		// Same convert, remove and convert-back steps as DelGiveItem, but with no inventory
		// lookup, and an emptied list stays an empty array.
		var arr = (UnityScript.Lang.Array)_workPoints; 
		arr.Remove(point);
		_workPoints = (WorkPoint[])arr.ToBuiltin(typeof(WorkPoint));
	}
	
	public virtual void ClearWorkPoints()
	{
		_workPoints = new WorkPoint[0];
	}

	public virtual ExchangeResource[] ExchangeResources
	{
		get {return _exchangeResource;}
		set {_exchangeResource = value;}
	}
	
	public virtual void DelExchangeResources(ExchangeResource res)
	{
		var arr = (UnityScript.Lang.Array)_exchangeResource;
		arr.Remove(res);
		_exchangeResource = (ExchangeResource[])arr.ToBuiltin(typeof(ExchangeResource));
	}

	public virtual Cloud cloud
	{
		get {return _cloud;}
		set {_cloud = value;}
	}

	public virtual bool Message
	{
		get {return _message;}
		set 
		{	
			if(value == _message) return;
			_message = value;
		}
	}

	public virtual bool MessageTypeCoins
	{
		get {return _messageTypeCoins;}
		set 
		{	
			if(value == _messageTypeCoins) return;
			_messageTypeCoins = value;
		}
	}

	public virtual Vector2 MessagePos
	{
		get {return _messagePos;}
		set 
		{	
			if(value == _messagePos) return;
			_messagePos = value;
		}
	}

	public virtual bool CanFire
	{
		get {return _canFire;}
		set {_canFire = value;}
	}

	public virtual int FireAgain
	{
		get {return _fireAgain;}
		set {_fireAgain = value;}
	}

	public virtual WorkPoint[] FirePoints
	{
		get {return _firePoints;}
		set {_firePoints = value;}
	}
}
