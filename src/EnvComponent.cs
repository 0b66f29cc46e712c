using UnityEngine;

/// <summary>
/// A decoration of the level (sprite or animated prefab under /Level/Env), placed and styled by the
/// level file. Depth follows the buildings' rule: z = -Order + y*10.
/// </summary>
[System.Serializable]
public class EnvComponent : MonoBehaviour {
	public string Name;
	public string Collection;
	int _order = 0;
	float _scale = 1, _scaleX = 1, _scaleY = 1, _light = 1, _angle3D = 0;
	bool _invert = false;
	Color _color = Color.white;
	int _model = 0;
	/// <summary>
	/// The 3D model holder, if the prefab has one.
	/// </summary>
	public virtual Transform ModelHolder{
		get{return transform.FindChild("ModelHolder");}
	}
	public virtual Vector2 Pos{
		get{return transform.position;}
		set{transform.position=new Vector3(value.x,value.y,-_order+value.y*10);}
	}
	public virtual int Order{
		get{return _order;}
		set{_order=value;Pos=Pos;}
	}
	public virtual float Scale{get{return _scale;}set{_scale=value;UpdateScale();}}
	public virtual float ScaleX{get{return _scaleX;}set{_scaleX=value;UpdateScale();}}
	public virtual float ScaleY{get{return _scaleY;}set{_scaleY=value;UpdateScale();}}
	public virtual bool Invert{get{return _invert;}set{_invert=value;UpdateScale();}}
	public virtual float Light{get{return _light;}set{_light=value;UpdateColor();}}
	public virtual Color Color{get{return _color;}set{_color=value;UpdateColor();}}
	/// <summary>
	/// Yaw of the 3D model; -1 when there is no model.
	/// </summary>
	public virtual float Angle3D{
		get{return ModelHolder?_angle3D:-1;}
		set{
			Transform m=ModelHolder;
			if(!m) return;
			_angle3D=value;
			m.localEulerAngles=new Vector3(m.localEulerAngles.x,value,m.localEulerAngles.z);
		}
	}
	/// <summary>
	/// Which child of the model holder is shown.
	/// </summary>
	public virtual int Model{
		get{return _model;}
		set{
			_model=value;
			Transform m=ModelHolder;
			if(!m) return;
			for(int i=0;i<m.childCount;i++) m.GetChild(i).gameObject.SetActive(i==_model);
		}
	}
	public virtual void UpdateScale(){
		transform.localScale=new Vector3(_scale*_scaleX*(_invert?-1:1),_scale*_scaleY,1);
	}
	public virtual void UpdateColor(){
		Color c=new Color(_color.r*_light,_color.g*_light,_color.b*_light,_color.a);
		foreach(SpriteRenderer s in GetComponentsInChildren(typeof(SpriteRenderer))) s.color=c;
	}
}
