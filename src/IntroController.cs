using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class IntroController : MonoBehaviour
{
	[System.NonSerialized]
	public static IntroController instance;
	//main transforms
	private Transform root, t, p1, p2;
	
	//prevent user input while opening a transform
	private bool _opening = false;
	
	//every time the puzzle is opened, firstOpen is set to true, and when page 1 is loaded it is set to false
	public bool firstOpen = false;
	
	//page = current page number. pageCount = how many pages in the intro (starts at 0)
	public int page, pageCount = 0;

	//every puzzle has a name (corresponding to the level's name) so that different images/intro text may be loaded.
	public string selectedLevel;

	//used if it is decided that interactable pieces need to be placed inside a page. The page3d attribute is a reference to the
	//mesh renderer being used to animate the current page turn.
	public SkinnedMeshRenderer page3d;
	
	//toggle for debugging purposes. pauses the game before opening next page, allows you to see the 3D flip.
	public bool debugPause = false;


	public virtual void Awake ()
	{
		instance = this;
		root = transform.GetChild(0);
	}


	//this will translate all included text into a translatable value, see LanguageManager.js
	public virtual void Start ()
	{
		foreach (Text text in transform.FindChild("back/ui").GetComponentsInChildren(typeof(Text), true)) text.text = LanguageManager_js.GetText(text.text);
		root.FindChild("ui/back").active = false;//I forget why this is here
	}


	//transitions in. Does not involve an effect.
	public virtual void OnOpenBegin ()
	{
		firstOpen = true;

		((Animator)page3d.transform.parent.GetComponent(typeof(Animator))).active = false;
		
		// Depends on isPlayable having set t first.
		t.SetParent(root.FindChild("art"));
		t.localPosition = new Vector3(0, 0, -1);
		page = 0;
		pageCount = t.GetChildCount();

		StartCoroutine(OpenPage());

		bgMusic.inst.play("cutscenes_theme", true);
	}
	public virtual void OnCloseBegin ()
	{
	}

	public virtual void OnCloseEnd ()
	{
		if (t) Destroy(t.gameObject);
	}



	// the buttons below are simple functions usually called by UI's like the mouse clicking a button or keyboard input from KInput.js
	public virtual void btnNext () //next page button
	{
		if (_opening) return;
		// Each step moves a full spread of two pages; stepping past the last one closes the intro.
		page += 2;
		if (page >= pageCount) btnSkip(); else
		{ StartCoroutine(OpenPage()); bgMusic.inst.play("page_flip"); }
	}
	


	//this magistrate menu is based on the puzzle intro function. As an intro is closed, it just opens the "next level" depending on what level the puzzle originated from
	public virtual void btnSkip ()//skip intro & click on done button
	{
		Close();
	}

	public virtual void _Loading ()
	{
		SceneController.instance.SetScene(Scene.Loading);
	}

	public virtual void _MenuOpen ()
	{
		Close();
		SceneController.instance.SetScene(Scene.MainMenu);
	}




	//for whatever reason, I decided to reverse animate the page opening effect instead of using reverse animations. It was very finicky in the beginning and this ended up working so I kept this as is.
	public virtual Rect getUVs (Sprite sprite)
	{
		// Turns a pixel rectangle into 0 to 1 texture space, as a 64-pixel-wide sprite at x 128 on
		// a 512-wide texture gives x 0.25 and width 0.125.
		Rect rect = sprite.textureRect;
		rect.x /= sprite.texture.width;
		rect.width /= sprite.texture.width;
		rect.y /= sprite.texture.height;
		rect.height /= sprite.texture.height;
		return rect;
	}

	/// <summary>
	/// Runs one spread change. The first spread after opening just shows its pages; later spreads
	/// play the 3D flip between them, and the story text fades out before and back in after.
	/// </summary>
	public virtual IEnumerator OpenPage () //these subscripts aren't important. it has to do with page rotation, and is a lot of guesswork
	{
		_opening = true;

		CanvasGroup textGroup = (CanvasGroup)root.FindChild("ui/back").GetComponent(typeof(CanvasGroup));
		Text text = (Text)textGroup.transform.GetChild(0).GetComponent(typeof(Text));
		float tmr = 0;

		// Skip the fade-out when no valid text was shown, such as the first call after Start hides
		// the text panel.
		if (text.text != "BAD KEY" && text.active)
		{
			while (tmr < 1)
			{
				// The factor of 2 makes each fade last half a second.
				tmr += Time.deltaTime * 2;
				textGroup.alpha = 1 - tmr;
				yield return null;
			}
			textGroup.alpha = 0;
		}
		

		Transform p1_old = p1;
		Transform p2_old = p2;
		if (p2) p2.active = false;
		// Pages are children named by 1-based number, so spread page 0 shows children "1" and "2",
		// and page 2 shows "3" and "4".
		p1 = t.FindChild((page + 1).ToString());
		p2 = t.FindChild((page + 2).ToString());
		if (p1 && firstOpen) p1.active = true;
		if (p2) p2.active = true;

		if (!firstOpen)
		{
			Image p1i = (Image)p1.GetComponent(typeof(Image));
			// The flipping sheet shows the old right page on one face and the new left page on the
			// other, so the old p2 is read here, not the new one.
			Image p2i = (Image)p2_old.GetComponent(typeof(Image));
			Texture p1t = p1i.mainTexture;
			Texture p2t = p2i.mainTexture;

			// Sprites may sit in an atlas, so the material is given the sprite's normalized
			// rectangle as scale and offset.
			Rect rect1 = getUVs(p1i.sprite);
			Rect rect2 = getUVs(p2i.sprite);
			Vector2 scale1 = new Vector2(rect1.width, rect1.height);
			Vector2 scale2 = new Vector2(rect2.width, rect2.height);
			Vector2 offset1 = new Vector2(rect1.x, rect1.y);
			Vector2 offset2 = new Vector2(rect2.x, rect2.y);

			page3d.materials[0].SetTexture("_MainTex", p2t);
			page3d.materials[1].SetTexture("_MainTex", p1t);
			page3d.materials[0].SetTextureScale("_MainTex", scale2);
			page3d.materials[1].SetTextureScale("_MainTex", scale1);
			page3d.materials[0].SetTextureOffset("_MainTex", offset2);
			page3d.materials[1].SetTextureOffset("_MainTex", offset1);
			Animator a = (Animator)page3d.transform.parent.GetComponent(typeof(Animator));
			a.active = true;
			a.Play("flip");
			if (debugPause) Debug.Break();
			yield return new WaitForSeconds(1.1f);//temporary number. It is the lenght of the flipping animation. It has to be hardcoded otherwise extra scripts must be used

			a.active = false;
			// Swap the left page only after the flip ends, so the old one stays visible under the
			// turning sheet.
			if (p1_old) p1_old.active = false;
			if (p1) p1.active = true;
		}
		firstOpen = false;
		// Input is allowed again before the text fade-in, so the next page can be requested while
		// the text is still appearing.
		_opening = false;

		// Text keys number spreads from 1, so page 4 loads "Cutscene.<level>.3".
		text.text = LanguageManager_js.GetText("Cutscene." + selectedLevel + "." + ((page / 2) + 1).ToString());//it loads the intro text dynamically - based on the selected Level's name. the levels are named in such a way that text is loaded intelligently

		//places new text into the Cutscene text. If any bad characters are in the text, it indicates a bad text key has been given with the word "BAD KEY".
		if (text.text != "BAD KEY")
		{
			textGroup.transform.active = true;
			tmr = 0;
			while (tmr < 1)
			{
				tmr += Time.deltaTime * 2;
				textGroup.alpha = tmr;
				yield return null;
			}
			textGroup.alpha = 1;
		}
	}


	public virtual bool isPlayable (string name)
	{
		selectedLevel = name;
		// Returns false when the level has no intro prefab; otherwise keeps the instance for
		// OnOpenBegin to parent and page through.
		GameObject levelObj = (GameObject)Resources.Load("Intro/" + selectedLevel, typeof(GameObject));
		if (!levelObj) return false;
		t = ((GameObject)Instantiate(levelObj)).transform;
		return true;
	}



	//hello magistrate. If this intro was set off from a puzzle, don't buidl a map, just reload. If it was the ending story, just go back to main menu.
	public virtual void Close ()
	{
		bgMusic.inst.stop("cutscenes_theme");
		// Every level except the two outros goes on to loading.
		if (selectedLevel != "outro" && selectedLevel != "OutroCE") { SceneController.instance.SetScene(Scene.Loading); return; }

		if (selectedLevel == "outro" && GameModes.instance.CE)
		{
			SceneController.instance.SetScene(Scene.Map);
		} else {
			SceneController.instance.SetScene(Scene.MainMenu);
		}
	}





}
