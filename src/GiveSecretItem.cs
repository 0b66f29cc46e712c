/*
 * Wraps only the name of a secret item, readable and settable through Name.
 */
using UnityEngine;

[System.Serializable]
public class GiveSecretItem
{
	[SerializeField] private string _name;
	
	public GiveSecretItem(string name)
	{
		_name = name;
	}
	
	public virtual string Name
	{
		get {return _name;}
		set {_name = value;}
	}
}
