/*
 * Shows a survey screen that translates its texts on Start. Its link action opens the URL on the
 * first line of survey.txt in streaming assets and then returns to the main menu.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;


[Serializable]
public class SurveyController : MonoBehaviour
{
	[NonSerialized]
	public static SurveyController instance;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void Start ()
	{
		// Each Text's starting content serves as a language key and is replaced by its
		// translation.
		foreach(Text t in GetComponentsInChildren(typeof(Text),true))
			t.text = LanguageManager_js.GetText(t.text);
	}

	public virtual void OnCloseBegin ()
	{
    }

	public virtual void OnCloseEnd ()
	{
    }

	public virtual void OnOpenEnd ()
	{
	}

	public virtual void OnOpenBegin ()
	{
    }

    public virtual void GoToMainMenu()
    {
        SceneController.instance.SetScene(Scene.MainMenu, false);
    }

    public virtual void OpenURL()
    {
        // Any failure to read the file or open the URL is swallowed, so the return to the menu
        // still runs.
        try
        {
            StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/survey.txt");
            string link = reader.ReadLine();
            reader.Close();
            Application.OpenURL(link);
        }
        catch (Exception) { }
        GoToMainMenu();
    }
}
