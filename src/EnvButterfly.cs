/// <summary>
/// Butterfly decoration, sitting or flying (level attribute isflying).
/// </summary>
[System.Serializable]
public class EnvButterfly : EnvComponent {
	public bool isFlying = false;
	public virtual void setFlying(){
		isFlying=true;
	}
}
