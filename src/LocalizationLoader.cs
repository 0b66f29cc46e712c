/*
 * On Start, takes the first child's Text content as a key and replaces it with
 * LanguageManager_js.GetText's result.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LocalizationLoader : MonoBehaviour
{
	public virtual void Start()
	{
		Text text = (Text)this.transform.GetChild(0).GetComponent(typeof(Text));
		if (text)
		{
            text.text = LanguageManager_js.GetText(text.text);
		}
	}
}
