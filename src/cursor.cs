using UnityEngine;

/// <summary>
/// The game's mouse cursor. Its children are the custom cursor images, named after CursorState;
/// the one of the active state is shown while config.CustomCursor is on.
/// </summary>
[System.Serializable]
public class cursor : MonoBehaviour {

	[System.NonSerialized]
	public static cursor instance;

	/// <summary>
	/// The building that last set the cursor on mouse-in; only it resets the cursor on mouse-out.
	/// </summary>
	public BuildingComponent eventSender;
	private CursorState _activeCursor = CursorState.arrow;

	public virtual void Awake() {
		instance = this;
	}

	public virtual CursorState ActiveCursor {
		get { return _activeCursor; }
		set {
			_activeCursor = value;
			UpdateCursor();
		}
	}

	public virtual void UpdateCursor() {
		foreach (Transform t in transform) t.gameObject.SetActive(config.CustomCursor && t.name == _activeCursor.ToString());
	}

	/// <summary>
	/// Mouse position in the 768-high UI space, centred on the screen.
	/// </summary>
	public static Vector2 pos() {
		float k = 768f / Screen.height;
		return new Vector2((Input.mousePosition.x - Screen.width / 2f) * k, (Input.mousePosition.y - Screen.height / 2f) * k);
	}
}
