/*
 * Runs a loading screen. Awake caches the progress-bar fill. Start translates the labels.
 * OnOpenBegin resets the bar and picks a random avatar and hint. OnOpenEnd fills the bar over
 * about one second, then asks XmlController to load the level, whose callback switches to the
 * level scene after three frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LoadingController : MonoBehaviour
{
   	 [NonSerialized]
	public static LoadingController instance;

	private RectTransform slider;
	private Sprite avatar;

	public virtual void Awake()
	{
		instance = this;
		slider = ((RectTransform)transform.FindChild("back/ui/fill"));
	}

	public virtual void Start()
	{
		int i = 0;
		// Inactive labels are included, and each non-empty text is used as a translation key.
		Component[] texts = transform.FindChild("back/ui").GetComponentsInChildren(typeof(Text), true);
		int length = texts.Length;
		while (i < length)
		{
			if (((Text)texts[i]).text != string.Empty)
				((Text)texts[i]).text = LanguageManager_js.GetText(((Text)texts[i]).text);

			++i;
		}
	}

	public virtual void OnOpenBegin()
	{
		float size;
		Vector2 sizeDelta;

		size = 0;
		sizeDelta = slider.sizeDelta;
		sizeDelta.x = size;
		slider.sizeDelta = sizeDelta;
		
		// Random.value spans 0 to 1 inclusive, so this is 1 to 12, or 13 only when value is
		// exactly 1.
		int ava = (int)(1+UnityEngine.Random.value*12);
		avatar = (Sprite)Resources.Load("Art/LaodingScreen/ava_" + ava.ToString(), typeof(Sprite));

		var image = (Image)transform.FindChild("back/art/ava").GetComponent(typeof(Image));
		image.sprite = avatar;
        	image.SetNativeSize();

		int hint = (int)(1+UnityEngine.Random.value*10);
		((Text)transform.FindChild("back/ui/hint").GetComponent(typeof(Text))).text = LanguageManager_js.GetText("UI.hint" + hint.ToString());
	}

	public virtual void OnOpenEnd()
	{
		StartCoroutine(animSlider());
	}

	public virtual void OnCloseBegin()
	{
	}

	public virtual void OnCloseEnd()
	{
	}

	public virtual IEnumerator animSlider()
	{
		float time = 0;
		
		while (time < 1)
		{
			time += Time.deltaTime;
		
			// The width grows by Screen.width+70 per second; on a 1280-wide screen at time 0.5 it
			// is 675.
			float val = Mathf.Clamp(time*(Screen.width+70), 0, Screen.width+70);
		
			Vector2 sizeDelta = slider.sizeDelta;
			sizeDelta.x = val;
			slider.sizeDelta = sizeDelta;
			yield return null;
		}
		
		XmlController.instance.LevelLoad(OnLoad);
	}
	
	public virtual void OnLoad()
	{
		StartCoroutine(_OnLoad());
	}
	
	public virtual IEnumerator _OnLoad()
	{
		yield return null;
		yield return null;
		yield return null;

		SceneController.instance.SetScene(Scene.Level);
	}

	public virtual void Main()
	{
	}
}
