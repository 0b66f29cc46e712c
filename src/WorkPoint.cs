/*
 * Marks a spot with a 2D position and an integer angle, plus an integer vector and a Unit
 * reference in WaitingFor, both left at their defaults by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class WorkPoint
{
	[SerializeField] private int _vector;
	[SerializeField] private Vector2 _pos; 
	[SerializeField] private int _angle;
	[SerializeField] private Unit _waitingFor;
	
	public WorkPoint(Vector2 pos, int angle)
	{
		_pos = pos;
		_angle = angle;
	}
	
	public virtual Vector2 pos
	{
		get {return _pos;}
		set {_pos = value;}
	}

	public virtual int vector
	{
		get {return _vector;}
		set {_vector = value;}
	}
	
	public virtual int angle
	{
		get {return _angle;}
		set {_angle = value;}
	}
	
	public virtual Unit WaitingFor
	{
		get {return _waitingFor;}
		set {_waitingFor = value;}
	}
}
