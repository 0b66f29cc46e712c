using UnityEngine;

/// <summary>
/// Speech-bubble texts that are shown in turn and can repeat automatically.
/// </summary>
[System.Serializable]
public class Cloud
{
	[SerializeField] private string[] _texts;
	[SerializeField] private int _autoPeriod;
	[SerializeField] private int _textIndex;
	bool initialized=false;
	public Cloud(string[] texts)
	{
		// initialized starts false in every new instance, so this branch always runs and its empty array is
		// replaced on the next line.
		if(!initialized) 
		{
			_texts = new string[0];
			initialized=true;			
		}
		_texts = texts;
		_autoPeriod = 5;
	}
	
	public Cloud(string[] texts, int period)
	{
		if(!initialized) 
		{
			_texts = new string[0];
			initialized=true;	
		}
		_texts = texts;
		_autoPeriod = period;
	}
	
	public virtual string Text
	{
		get 
		{
			// Wraps back to the first text once the end is reached, or past it after the texts were
			// replaced by fewer; an empty or null array throws here.
			if(_textIndex >= _texts.Length) _textIndex = 0;
			
			string str = _texts[_textIndex];
			_textIndex++;
			
			return str;
		}
	}

	public virtual string[] Texts
	{
		get {return _texts;}
		set {_texts = value;}
	}
	
	public virtual bool Auto
	{
		get {return _autoPeriod > 0; }
		set
		{
			if(value)
			{
				// Turning auto on keeps a custom period and only fills in the default of 5 when it
				// is 0.
				if(_autoPeriod == 0) _autoPeriod = 5;
			}
			else _autoPeriod = 0;			
		}
	}
	
	public virtual int Period
	{
		get { return _autoPeriod; }
		set { _autoPeriod = value; }
	}

	public virtual int TextIndex
	{
		get { return _textIndex; }
	}
}
