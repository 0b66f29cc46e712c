using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MoreGamesController : MonoBehaviour {

	[NonSerialized]
	public static MoreGamesController instance;

	public string[] messages;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		foreach (Text ui in GetComponentsInChildren(typeof(Text), true))
			ui.text = LanguageManager_js.GetText(ui.text);
	}

	public void OnCloseBegin()
	{

	}

	public void OnCloseEnd()
	{
		
	}

	public void OnOpenEnd()
	{
		
	}

	public void OnOpenBegin()
	{
		
	}

	public IEnumerator Show()
	{
		float tmr = 0;

		transform.GetChild(0).gameObject.active = true;
		CanvasGroup cg = (CanvasGroup) transform.GetChild(0).GetComponent(typeof(CanvasGroup));

		// Alpha moves in steps of deltaTime times 3, so the fade lasts about a third of a second;
		// at 60 fps that is roughly 20 frames.
		while(tmr < 1)
		{
			tmr+=Time.deltaTime * 3;
			cg.alpha = Mathf.Lerp(0,1,tmr);

			yield return null;
		}

		// Clicks are accepted only after the fade-in completes, and Hide blocks them before fading
		// out.
		cg.interactable = true;
	}

	public IEnumerator Hide()
	{
		float tmr = 0;

		CanvasGroup cg = (CanvasGroup) transform.GetChild(0).GetComponent(typeof(CanvasGroup));
		cg.interactable = false;

		while(tmr < 1)
		{
			tmr+=Time.deltaTime * 3;
			cg.alpha = Mathf.Lerp(1,0,tmr);

			yield return null;
		}

		transform.GetChild(0).gameObject.active = false;
	}

	public void GameClick(Transform t)
	{
		// The clicked item's sibling index selects its message, so messages must follow the
		// children's order and have at least as many entries.
		int i = t.GetSiblingIndex();

		windowMoreGames.instance.Show(messages[i]);
	}

	public void btnBack()
	{
		StartCoroutine(Hide());
	}
}
