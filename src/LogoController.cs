using System.Collections;
using UnityEngine;

/// <summary>
/// Publisher logo screen (child 0 is its root). It moves on by itself after a short time, to the
/// video when the build shows it, else to the main menu.
/// </summary>
[System.Serializable]
public class LogoController : MonoBehaviour {

	[System.NonSerialized]
	public static LogoController instance;

	public virtual void Awake() {
		instance = this;
	}

	public virtual void OnOpenBegin() {
	}

	public virtual void OnOpenEnd() {
		StartCoroutine(Next());
	}

	private IEnumerator Next() {
		yield return new WaitForSeconds(3);
		SceneController.instance.SetScene(GameModes.instance.showVideo ? Scene.Video : Scene.MainMenu);
	}

	public virtual void OnCloseBegin() {
		StopAllCoroutines();
	}

	public virtual void OnCloseEnd() {
	}
}
