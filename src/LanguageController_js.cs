/*
 * Loads the language file for the language chosen in the inspector when the object starts. English
 * is the default.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageController_js : MonoBehaviour {
	public Language_js currentLanguage = Language_js.English;

	public virtual void Start() {
		LanguageManager_js.LoadLanguageFile(currentLanguage);
	}

}
