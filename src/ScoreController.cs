using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's score (points per finished job, counted at unitfinished) and the table of records:
/// every player with the sum of the best scores of the levels on their map.
/// </summary>
[System.Serializable]
public class ScoreController : MonoBehaviour {
	[System.NonSerialized]
	public static ScoreController instance;
	public int pointsPerJob = 100;//очки за каждую законченную работу
	public bool HasChanges = true;//таблицу рекордов надо пересчитать
	int _score = 0;
	string[] _list = new string[0];
	public virtual void Awake(){
		instance=this;
	}
	public virtual int Score{
		get{return _score;}
	}
	public virtual void Add(BuildingComponent b){
		_score+=pointsPerJob;
	}
	public virtual void Reset(){
		_score=0;
	}
	/// <summary>
	/// "name:score" per player, best first; rebuilt when HasChanges.
	/// </summary>
	public virtual string[] UserList(){
		if(!HasChanges) return _list;
		List<KeyValuePair<string,int>> l=new List<KeyValuePair<string,int>>();
		foreach(Players.User u in Players.instance.Users){
			int s=0;
			if(u.locations!=null) foreach(Location loc in u.locations) s+=loc.score;
			l.Add(new KeyValuePair<string,int>(u.name,s));
		}
		l.Sort(delegate(KeyValuePair<string,int> a,KeyValuePair<string,int> b){return b.Value.CompareTo(a.Value);});
		_list=l.ConvertAll(delegate(KeyValuePair<string,int> p){return p.Key+":"+p.Value;}).ToArray();
		HasChanges=false;
		return _list;
	}
}
