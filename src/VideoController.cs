using System.Collections;
using UnityEngine;

/// <summary>
/// Intro video screen (child 0 is its root). The video is missing art, so the screen stands for its
/// length and then goes to the main menu by itself.
/// </summary>
[System.Serializable]
public class VideoController : MonoBehaviour {

	[System.NonSerialized]
	public static VideoController instance;

	public virtual void Awake() {
		instance = this;
	}

	public virtual void OnOpenBegin() {
	}

	public virtual void OnOpenEnd() {
		StartCoroutine(Next());
	}

	private IEnumerator Next() {
		yield return new WaitForSeconds(5);
		SceneController.instance.SetScene(Scene.MainMenu);
	}

	public virtual void OnCloseBegin() {
		StopAllCoroutines();
	}

	public virtual void OnCloseEnd() {
	}
}
