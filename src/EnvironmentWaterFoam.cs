using UnityEngine;

/// <summary>
/// Water foam decoration; FoamAngle turns it in the picture plane.
/// </summary>
[System.Serializable]
public class EnvironmentWaterFoam : EnvComponent {
	float _foamAngle = 0;
	public virtual float FoamAngle{
		get{return _foamAngle;}
		set{
			_foamAngle=value;
			transform.localEulerAngles=new Vector3(0,0,value);
		}
	}
}
