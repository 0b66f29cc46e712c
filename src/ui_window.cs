using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the modal windows under /UI_windows. The component's object stays active (Update runs
/// while closed); Show and Hide switch its "window" child on and off with a short scale fade, move
/// windowState through opening/opened/closing/closed and push/pop ui_helper's window stack, which
/// pauses the game while any window is open. Click locking is left to the windows themselves.
/// </summary>
[System.Serializable]
public class ui_window : MonoBehaviour {

	public WindowState windowState = WindowState.closed;
	public int width;
	private Transform _frame;

	/// <summary>
	/// The "window" child holding the frame and content.
	/// </summary>
	private Transform frame {
		get {
			if (!_frame) _frame = transform.FindChild("window");
			return _frame;
		}
	}

	public virtual void Awake() {
	}

	/// <summary>
	/// Hidden at start unless something already showed it (windows that skip base.Awake rely on
	/// this too).
	/// </summary>
	public virtual void Start() {
		if (windowState == WindowState.closed) frame.gameObject.SetActive(false);
	}

	public virtual void Update() {
	}

	public virtual void OnEnable() {
	}

	public virtual void Show() {
		if (windowState == WindowState.opened || windowState == WindowState.opening) return;
		Open();
		StartCoroutine(Fade(true));
	}

	public virtual void ShowWithoutFade() {
		if (windowState == WindowState.opened) return;
		Open();
		Opened();
	}

	/// <summary>
	/// On the window stack (a window still closing is on it already), its frame shown, the opening hooks told.
	/// </summary>
	private void Open() {
		if (windowState == WindowState.closed) ui_helper.instance.windowStackAdd(this);
		windowState = WindowState.opening;
		frame.gameObject.SetActive(true);
		OnWindowBecameActive();
		OnWindowShowBegin();
	}

	private void Opened() {
		transform.localScale = Vector3.one;
		windowState = WindowState.opened;
		OnWindowShowEnd();
	}

	public virtual void Hide() {
		if (windowState == WindowState.closed || windowState == WindowState.closing) return;
		windowState = WindowState.closing;
		OnWindowHideBegin();
		StartCoroutine(Fade(false));
	}

	/// <summary>
	/// A quarter-second scale from 0.8 to 1 (or back). It gives up when Show/Hide changed the
	/// state meanwhile.
	/// </summary>
	private IEnumerator Fade(bool show) {
		WindowState state = windowState;
		float tmr = 0;
		while (tmr < 1 && windowState == state) {
			transform.localScale = Vector3.one * Mathf.Lerp(0.8f, 1f, show ? tmr : 1 - tmr);
			tmr += Time2.deltaTime * 4;
			yield return null;
		}
		if (windowState != state) yield break;
		if (show) Opened();
		else {
			transform.localScale = Vector3.one;
			frame.gameObject.SetActive(false);
			windowState = WindowState.closed;
			ui_helper.instance.windowStackDel(this);
			OnWindowHideEnd();
		}
	}

	public virtual void OnWindowBecameActive() {
	}

	public virtual void OnWindowShowBegin() {
	}

	public virtual void OnWindowShowEnd() {
	}

	public virtual void OnWindowHideBegin() {
	}

	public virtual void OnWindowHideEnd() {
	}
}
