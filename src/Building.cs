/*
 * Holds a building's name, category, image path, an AlternativeResGenAnim flag and its per-level
 * settings as a serializable LevelParam array. The constructor and the Levels setter both grow
 * that array and fill each new slot with a default LevelParam, so every index holds an object.
 */
using UnityEngine;

[System.Serializable]
public class Building 
{
	[SerializeField] private LevelParam[] _levels = new LevelParam[0];
	[SerializeField] private string _name = "";
	[SerializeField] private string _category = "";
	[SerializeField] private string _imagepath = "";
	[SerializeField] private bool _alternativeResGenAnim = false;
	
	public Building(string name)
	{
		_name = name;
		// Field initializers run before this body, so _levels is still empty here and a new
		// building gets exactly one default level (0 + 1 = 1).
		_levels = new LevelParam[_levels.Length + 1];
		_levels[_levels.Length-1] = new LevelParam();
	}
	
	public virtual string Name
	{
		get { return _name; }
		set { _name = value; }
	}

	public virtual int Levels
	{
		get { return _levels.Length; }
		// Resizing keeps the existing levels and gives each added slot a default LevelParam.
		set {
			int n = _levels.Length;
			System.Array.Resize(ref _levels, value);
			for (int i = n; i < value; i++) _levels[i] = new LevelParam();
		}
	}
	
	public virtual LevelParam[] LevelParams
	{
		get { return _levels;}
		// Replaces the array as given, with no length check and no filling of empty slots.
		set { _levels = value; }
	}
	
	public virtual string category
	{
		get {return _category; }
		set {_category = value; }
	}
	
	public virtual string imagepath
	{
		get {return _imagepath; }
		set {_imagepath = value; }
	}

	public virtual bool AlternativeResGenAnim
	{
		get {return _alternativeResGenAnim; }
		set {_alternativeResGenAnim = value; }
	}
	
}
