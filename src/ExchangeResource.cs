/*
 * Pairs two int amount arrays, one taken and one given, for an exchange.
 */
using UnityEngine;

[System.Serializable]
public class ExchangeResource
{
	[SerializeField] private int[] _take;
	[SerializeField] private int[] _give;

	public ExchangeResource(int[] take, int[] give)
	{
		_take = take;
		_give = give;
	}
	
	public virtual int[] Take
	{
		get {return _take;}
		set 
		{
			// Only six-element arrays are accepted here and in Give; anything else logs a warning
			// and keeps the old array, while the constructor stores its arguments unchecked.
			if(value == null || value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter take!");
				return;
			}
			_take = value;
		}
	}
	
	public virtual int[] Give
	{
		get {return _give;}
		set 
		{	
			if(value == null || value.Length != 6)
			{
				Debug.LogWarning("Wrong parameter give!");
				return;
			}
			_give = value;
		}
	}
}
