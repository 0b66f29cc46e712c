/*
 * Builds the extras window of the CE game mode: a wallpaper gallery, a concept art gallery, morph
 * and collectable trackers, an alchemy page and a guide for each level. Start translates labels
 * and fills both galleries with thumbnails read from StreamingAssets/CE. Clicking a thumbnail
 * opens the full image and stores its path in imagePath, which wpSet, caSave_wp and caSave then
 * reuse. btnSelect switches pages by object name and runs that page's setup. The UpdateCycle
 * coroutine, started by Show, sends the mouse wheel to the slider of the current page.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class windowExtras : ui_window
{
	[NonSerialized]
	public static windowExtras instance;

	/// <summary>
	/// Set only by wpClick, even when loading fails; wpSet, caSave_wp and caSave read whatever path
	/// was clicked last.
	/// </summary>
	private string imagePath;

	/// <summary>
	/// Page whose wheel input UpdateCycle handles; only Morph and Guide scroll anything.
	/// </summary>
	private Pages currentPage;

	private Transform root_content;

	private Transform root_buttons;

	private Transform morphScroll;

	private Transform guideMenuScroll;

	private Transform guideContentScroll;

	private Text guideContentTxt;

	/// <summary>
	/// Guide level shown by SetupGuide: 0 is the general guide entry, 1 to 40 are regular levels,
	/// and above 40 are CE levels.
	/// </summary>
	private int selectedGuideLevel;

	public windowExtras()
	{
		currentPage = Pages.Menu;
	}

	public override void Awake()
	{
		base.Awake();
		instance = this;
		// Paths are fixed scene hierarchy names; if a child is renamed, FindChild returns null and
		// the calls that follow throw.
		root_content = transform.FindChild("window/content/up/content");
		root_buttons = transform.FindChild("window/content/up/buttons");
		morphScroll = root_content.FindChild("morph/mask/root");
		guideMenuScroll = root_buttons.FindChild("guideButtons");
		guideContentScroll = root_content.FindChild("guide/content");
		guideContentTxt = (Text)root_content.FindChild("guide/content/txt").GetComponent(typeof(Text));
	}

	public override void Start()
	{
		base.Start();
		// Edit-mode runs and modes other than CE stop here, so the galleries and guide labels are
		// built only during CE play.
		if (!Application.isPlaying)
		{
			return;
		}
		if (!GameModes.instance.CE)
		{
			return;
		}
		Component[] texts = GetComponentsInChildren(typeof(Text), true);
		int i = 0;
		while (i < texts.Length)
		{
			// IndexOf(...) == 0 means the text starts with the key, so only placeholder keys are
			// replaced with translated text.
			if (((Text)texts[i]).text.IndexOf("UI.CE.") == 0 || ((Text)texts[i]).text.IndexOf("UI.Item_") == 0)
			{
				((Text)texts[i]).text = LanguageManager_js.GetText(((Text)texts[i]).text);
			}
			i++;
		}
		// Thumbnails sit in a 3x3 grid with 190 units between slot centres; image j goes to slot
		// j-1, so 1mini.jpg lands top left at (-190, 190).
		Vector2 thumbSize = new Vector2(289f, 163f);
		Vector2[] slots = new Vector2[] { new Vector2(-190f, 190f), new Vector2(0f, 190f), new Vector2(190f, 190f), new Vector2(-190f, 0f), new Vector2(0f, 0f), new Vector2(190f, 0f), new Vector2(-190f, -190f), new Vector2(0f, -190f), new Vector2(190f, -190f) };
		GameObject thumb = null;
		Texture2D texture2D = null;
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] bytes = null;
		// Loads 1mini.jpg through 9mini.jpg; the first file that cannot be read or built ends the
		// loop, so no later numbers appear.
		for (int j = 1; j < 10; j++)
		{
			try
			{
				fileStream = new FileStream(Application.streamingAssetsPath + "/CE/wallpaper/" + j.ToString() + "mini.jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
				binaryReader = new BinaryReader(fileStream);
				// ReadBytes stops at the given count or at end of file, so a larger file is cut
				// short.
				bytes = binaryReader.ReadBytes(0x989680);
				binaryReader.Close();
				texture2D = new Texture2D(1, 1);
				texture2D.LoadImage(bytes);
				// wpClick takes the image number from index 2 of this name, so only single digits
				// work.
				thumb = new GameObject("wp" + j.ToString());
				((Image)thumb.AddComponent(typeof(Image))).sprite = Sprite.Create(texture2D, new Rect(0f, 0f, thumbSize.x, thumbSize.y), thumbSize / 2f);
				// The parent's parent is the "wallpaper" page, and wpClick reads its name as the
				// folder.
				thumb.transform.SetParent(root_content.FindChild("wallpaper/root"));
				thumb.transform.localPosition = slots[j - 1];
				thumb.transform.localScale = Vector3.one;
				((RectTransform)thumb.GetComponent(typeof(RectTransform))).sizeDelta = thumbSize;
				thumb.layer = LayerMask.NameToLayer("UI");
				((BoxCollider)thumb.AddComponent(typeof(BoxCollider))).size = new Vector3(thumbSize.x, thumbSize.y, 1f);
				((clickable)thumb.AddComponent(typeof(clickable))).OnClick = wpClick;
			}
			catch (Exception)
			{
				texture2D = null;
				break;
			}
		}
		// Concept art uses larger 260 by 214 thumbnails in the same grid and stops after eight
		// images, leaving the last slot empty.
		thumbSize = new Vector2(260f, 214f);
        slots = new Vector2[] { new Vector2(-190f, 190f), new Vector2(0f, 190f), new Vector2(190f, 190f), new Vector2(-190f, 0f), new Vector2(0f, 0f), new Vector2(190f, 0f), new Vector2(-190f, -190f), new Vector2(0f, -190f), new Vector2(190f, -190f) };
		for (int k = 1; k < 9; k++)
		{
			try
			{
				fileStream = new FileStream(Application.streamingAssetsPath + "/CE/conceptart/" + k.ToString() + "mini.jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
				binaryReader = new BinaryReader(fileStream);
				bytes = binaryReader.ReadBytes(0x989680);
				binaryReader.Close();
				texture2D = new Texture2D(1, 1);
				texture2D.LoadImage(bytes);
				thumb = new GameObject("ca" + k.ToString());
				((Image)thumb.AddComponent(typeof(Image))).sprite = Sprite.Create(texture2D, new Rect(0f, 0f, thumbSize.x, thumbSize.y), thumbSize / 2f);
				// Placed under "conceptart", so wpClick loads the full image from that folder; the
				// click handler is the same as for wallpapers.
				thumb.transform.SetParent(root_content.FindChild("conceptart/root"));
				thumb.transform.localPosition = slots[k - 1];
				thumb.transform.localScale = Vector3.one;
				((RectTransform)thumb.GetComponent(typeof(RectTransform))).sizeDelta = thumbSize;
				thumb.layer = LayerMask.NameToLayer("UI");
				((BoxCollider)thumb.AddComponent(typeof(BoxCollider))).size = new Vector3(thumbSize.x, thumbSize.y, 1f);
				((clickable)thumb.AddComponent(typeof(clickable))).OnClick = wpClick;
			}
			catch (Exception)
			{
				texture2D = null;
				break;
			}
		}
		SetupGuideButtons();
	}

	public override void Show()
	{
		// Clicks are locked to this window before it shows; Hide unlocks them.
		clickManager.instance.Lock(transform);
		base.Show();
		// The coroutine ends by itself once windowState becomes closed.
		StartCoroutine(UpdateCycle());
		if (GameController.instance.levelLoaded)
		{
			// While a level is running, the window opens straight on that level's guide and pauses
			// the level music, which Hide restarts.
			btnSelect(root_buttons.FindChild("ui/guide").gameObject);
			// btnSelect above has already run SetupGuide for the previous level, so setting the
			// level and calling SetupGuide again shows the right one.
			selectedGuideLevel = GetLevelIndexByName(GameController.instance.LevelName);
			CallSound.instance.StopLevelMusic();
			SetupGuide();
		}
		else
		{
			// Opened from the menus, all pages start hidden and only the page buttons show.
			HideAllMenus();
		}
	}

	public override void Hide()
	{
		clickManager.instance.Unlock();
		base.Hide();
		if (GameController.instance.levelLoaded) CallSound.instance.PlayLevelMusic();
	}

	public virtual void Ok()
	{
		Hide();
	}

	public virtual void Back()
	{
		// Leaves the guide by selecting the wallpaper page, which brings back the normal buttons
		// and Ok.
		btnSelect(root_buttons.FindChild("ui/wallpaper").gameObject);
	}

	/// <summary>
	/// The result comes from GameController's LevelName, not from the argument. The text after
	/// MapController's SeLevelName prefix, matched ignoring case, is parsed as the number: with
	/// prefix "lvl", "LVL12" gives 12. Other names or any exception give 0.
	/// </summary>
	public virtual int GetLevelIndexByName(string s)
	{
		int index = 0;
		try
		{
			if (!GameController.instance.LevelName.ToUpper().StartsWith(MapController.instance.SeLevelName.ToUpper()))
			{
				return 0;
			}
			index = UnityBuiltins.parseInt(GameController.instance.LevelName.Substring(MapController.instance.SeLevelName.Length));
		}
		catch (Exception)
		{
			return 0;
		}
		return index;
	}

	public virtual IEnumerator UpdateCycle()
	{
		Slider morphSlider = (Slider)root_content.FindChild("morph/slider").GetComponent(typeof(Slider));
		Slider guideMenuSlider = (Slider)root_buttons.FindChild("guideSlider").GetComponent(typeof(Slider));
		Slider guideContentSlider = (Slider)root_content.FindChild("guide/slider").GetComponent(typeof(Slider));
		// Polled once per frame until the window closes.
		while (windowState != WindowState.closed)
		{
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			if (wheel != 0f)
			{
				if (currentPage != Pages.Morph)
				{
					if (currentPage == Pages.Guide)
					{
						// Cursor x from -490 to -190 scrolls the level list and -190 to 490
						// scrolls the text; exactly -190 moves neither. A wheel value of 0.1 moves
						// the list slider by 20 but the text slider by 0.2.
						if (cursor.pos().x > -490f && cursor.pos().x < -190f)
						{
							guideMenuSlider.value -= wheel * 200f;
						}
						else if (cursor.pos().x > -190f && cursor.pos().x < 490f)
						{
							guideContentSlider.value -= wheel * 2f;
						}
					}
				}
				else
				{
					// The morph grid scrolls with the same factor as the guide list.
					morphSlider.value -= wheel * 200f;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Turns off all six content pages and returns true if any of them was visible beforehand.
	/// </summary>
	public virtual bool HideAllMenus()
	{
		bool activeSelf = false;
		string[] pages = new string[] { "wallpaper", "conceptart", "morph", "collectables", "alchemy", "guide" };
		for (int i = 0; i < pages.Length; i++)
		{
			Transform page = root_content.FindChild(pages[i]);
			if (page.gameObject.activeSelf)
			{
				activeSelf = true;
			}
			page.gameObject.SetActive(false);
		}
		return activeSelf;
	}

	/// <summary>
	/// ob.name must match a content page child, which is shown while the rest are hidden. Choosing
	/// the guide replaces the page buttons and Ok with the level list, its slider and Back.
	/// </summary>
	public virtual void btnSelect(GameObject ob)
	{
		HideAllMenus();
		print(root_content);
		root_content.FindChild(ob.name).gameObject.SetActive(true);
		root_buttons.FindChild("ui").gameObject.SetActive(ob.name != "guide");
		root_buttons.FindChild("guideButtons").gameObject.SetActive(ob.name == "guide");
		root_buttons.FindChild("guideSlider").gameObject.SetActive(ob.name == "guide");
		transform.FindChild("window/content/down/ButtonOk").gameObject.SetActive(ob.name != "guide");
		transform.FindChild("window/content/down/ButtonBack").gameObject.SetActive(ob.name == "guide");
		// Wallpaper and concept art stay at Menu, so the wheel does nothing there; alchemy has no
		// setup step.
		currentPage = Pages.Menu;
		string str = ob.name;
		if (str == "morph")
		{
			currentPage = Pages.Morph;
			SetupMorph();
		}
		else if (str == "collectables")
		{
			currentPage = Pages.Collectables;
			SetupCollectables();
		}
		else if (str == "alchemy")
		{
			currentPage = Pages.Alchemy;
		}
		else if (str == "guide")
		{
			currentPage = Pages.Guide;
			SetupGuide();
		}
	}

	public virtual void wpClick(GameObject ob)
	{
		// ob is a thumbnail: its grandparent's name picks the folder, and the digit at index 2 of
		// its name picks the file.
		string folder = ob.transform.parent.parent.name;
		Vector2 designSize = new Vector2(1366f, 768f);
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] bytes = null;
		Texture2D texture2D = null;
		// Wallpapers come from the "_" subfolder when the camera aspect is 1.5 or less; concept
		// art always comes from the folder itself. For example, "wp3" at 4:3 gives
		// CE/wallpaper/_/3.jpg.
		string subfolder = (!(folder == "conceptart") ? (Camera.mainCamera.aspect > 1.5f ? "/" : "/_/") : "/");
		try
		{
			imagePath = Application.streamingAssetsPath + "/CE/" + folder + subfolder + ob.name.Substring(2, 1) + ".jpg";
			fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			fileStream.Seek(0, SeekOrigin.Begin);
			binaryReader = new BinaryReader(fileStream);
			bytes = binaryReader.ReadBytes(0x989680);
			binaryReader.Close();
			texture2D = new Texture2D(1, 1);
			texture2D.LoadImage(bytes);
		}
		catch (Exception)
		{
			texture2D = null;
		}
		// Texture2D converts to false when null, which covers the failed load.
		if (!texture2D)
		{
			print(folder + " not found");
		}
		else
		{
			Vector2 imageSize = new Vector2(texture2D.width, (float)texture2D.height);
			GameObject bigImage = new GameObject("wp");
			((Image)bigImage.AddComponent(typeof(Image))).sprite = Sprite.Create(texture2D, new Rect(0f, 0f, imageSize.x, imageSize.y), imageSize / 2f);
			((RectTransform)bigImage.GetComponent(typeof(RectTransform))).sizeDelta = imageSize;
			bigImage.transform.SetParent(transform.FindChild("window/big"));
			// Index 2 puts the image after the first two existing children of window/big.
			bigImage.transform.SetSiblingIndex(2);
			bigImage.transform.localPosition = new Vector3(0f, 0f, 0f);
			bigImage.layer = LayerMask.NameToLayer("UI");
			// Scales the image to the 768 design height: a 1080-high image gets 768/1080, about
			// 0.71, on both axes so its shape is kept.
			float scale = designSize.y / imageSize.y;
			bigImage.transform.localScale = new Vector2(scale, scale);
			((BoxCollider)bigImage.AddComponent(typeof(BoxCollider))).size = new Vector3(imageSize.x, imageSize.y, 1f);
			((clickable)bigImage.AddComponent(typeof(clickable))).OnClick = wallpaperClose;
			// The image carries a collider and a clickable that calls wallpaperClose, so clicking
			// it closes it.
			transform.FindChild("window/big").gameObject.SetActive(true);
		}
	}

	public virtual void wallpaperClose(GameObject ob)
	{
		// ob is the enlarged image. Each click opens a fresh one, so it is destroyed rather than
		// hidden, with the sprite and full-size texture made for it.
		Sprite sprite = ((Image)ob.GetComponent(typeof(Image))).sprite;
		UnityEngine.Object.Destroy(sprite.texture);
		UnityEngine.Object.Destroy(sprite);
		UnityEngine.Object.Destroy(ob);
		transform.FindChild("window/big").gameObject.SetActive(false);
	}

	public virtual void wpSet()
	{
		// Converts the image at imagePath to a BMP in the temp folder and sets it as the desktop
		// wallpaper, stretched. A failure only prints a message, and the image and stream are
		// released either way.
		print("set wallpaper");
		FileStream fileStream = null;
		System.Drawing.Image image = null;
		try
		{
			fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			image = System.Drawing.Image.FromStream(fileStream);
			string bmpPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
			image.Save(bmpPath, System.Drawing.Imaging.ImageFormat.Bmp);
			Wallpaper.Set(bmpPath, Wallpaper.Style.Stretched);
		}
		catch (Exception)
		{
			print("can't set wallpaper");
		}
		finally
		{
			if (image != null) image.Dispose();
			if (fileStream != null) fileStream.Close();
		}
	}

	public virtual void caSave_wp()
	{
		print("save wallpaper");
		// The character before ".jpg" is the image number: ".../3.jpg" gives "3".
		string number = imagePath.Substring(imagePath.Length - 5, 1);
		FileStream fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		byte[] bytes = binaryReader.ReadBytes(0x989680);
		binaryReader.Close();
		// Copies the file's bytes to the user's Personal folder, replacing an earlier copy with
		// the same number; read or write exceptions are not caught here.
		FileStream saveStream = File.Open(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Elven_Legend_5_Wallpaper_" + number + ".jpg", FileMode.Create);
		BinaryWriter binaryWriter = new BinaryWriter(saveStream);
		try { binaryWriter.Write(bytes); }
		finally { saveStream.Close(); }
		iUI.instance.ShowNotification("UI.WallpaperSave");
	}

	public virtual void caSave()
	{
		print("save concept art");
		// Same copy as caSave_wp, but with a concept art file name and notification.
		string number = imagePath.Substring(imagePath.Length - 5, 1);
		FileStream fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		byte[] bytes = binaryReader.ReadBytes(0x989680);
		binaryReader.Close();
		FileStream saveStream = File.Open(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Elven_Legend_5_ConceptArt_" + number + ".jpg", FileMode.Create);
		BinaryWriter binaryWriter = new BinaryWriter(saveStream);
		try { binaryWriter.Write(bytes); }
		finally { saveStream.Close(); }
		iUI.instance.ShowNotification("UI.ConceptartSave");
	}

	public virtual void SetupCollectables()
	{
		// Counts found collectables in groups of ten: flags 0-9 go to label "1", 10-19 to label
		// "2", and so on up to five groups, so flag 23 counts toward label "3". Each label reads
		// "count/10".
		Transform labels = root_content.FindChild("collectables/mask/root");
		int[] groupCounts = new int[5];
		int i = 0;
		while (i < CEController.instance.MorphObjects.Length)
		{
			if (CEController.instance.CollectObjects[i])
			{
				groupCounts[i / 10]++;
			}
			i++;
		}
		int group = 0;
		while (group < 5)
		{
			Text text = (Text)labels.FindChild((group + 1).ToString()).GetChild(0).GetComponent(typeof(Text));
			text.text = groupCounts[group].ToString() + "/10";
			group++;
		}
	}

	public virtual void morphDrag(float value)
	{
		// Slider callback; the value becomes the morph grid's local y directly.
		Vector3 pos = morphScroll.transform.localPosition;
		pos.y = value;
		morphScroll.transform.localPosition = pos;
	}

	public virtual void SetupMorph()
	{
		// Morph flag i maps to row i/5+1 and column i%5+1, so flag 7 is cell "2/3". The cell's
		// first child shows while the flag is false and hides once it is set.
		Transform cells = root_content.FindChild("morph/mask/root");
		for (int i = 0; i < CEController.instance.MorphObjects.Length; i++)
		{
			Transform child = cells.FindChild((i / 5 + 1).ToString() + "/" + (i % 5 + 1).ToString()).GetChild(0);
			child.gameObject.SetActive(!CEController.instance.MorphObjects[i]);
		}
	}

	public virtual void guideMenuDrag(float value)
	{
		Vector3 pos = guideMenuScroll.transform.localPosition;
		pos.y = value;
		guideMenuScroll.transform.localPosition = pos;
	}

	public virtual void guideContentDrag(float value)
	{
		// A value from 0 to 1 scrolls across the text height minus 140: with a preferred height of
		// 600, 0.5 gives y 230.
		float y = value * (-140f + guideContentTxt.preferredHeight);
		Vector3 pos = guideContentScroll.transform.localPosition;
		pos.y = y;
		guideContentScroll.transform.localPosition = pos;
	}

	public virtual void btnGuideClick(GameObject ob)
	{
		// Button names are level numbers, so a click selects that guide level.
		selectedGuideLevel = UnityBuiltins.parseInt(ob.name);
		SetupGuide();
	}

	public virtual void SetupGuide()
	{
		((Slider)root_content.FindChild("guide/slider").GetComponent(typeof(Slider))).value = 0f;
		// The button whose parent is named after the level turns yellow; all others turn white.
		string level = selectedGuideLevel.ToString();
		Component[] texts = root_buttons.FindChild("guideButtons").GetComponentsInChildren(typeof(Text), true);
		for (int i = 0; i < texts.Length; i++)
		{
			((Text)texts[i]).color = (!(level == ((Text)texts[i]).transform.parent.name) ? Color.white : Color.yellow);
		}
		// Removes the previous level's picture at once, so a second setup in the same frame finds
		// the picture the first one made.
		Transform oldPicture = root_content.FindChild("guide/content/i/img");
		if (oldPicture)
		{
			UnityEngine.Object.DestroyImmediate(oldPicture.gameObject);
		}
		// The guide picture is a fixed 578 by 324 cut from the bottom-left of img<level>.jpg.
		Vector2 pictureSize = new Vector2(578f, 324f);
		GameObject picture = null;
		Texture2D texture2D = null;
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] bytes = null;
		try
		{
			fileStream = new FileStream(Application.streamingAssetsPath + "/CE/guide/img" + selectedGuideLevel.ToString() + ".jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
			binaryReader = new BinaryReader(fileStream);
			bytes = binaryReader.ReadBytes(0x989680);
			binaryReader.Close();
			texture2D = new Texture2D(1, 1);
			texture2D.LoadImage(bytes);
			picture = new GameObject("img");
			((Image)picture.AddComponent(typeof(Image))).sprite = Sprite.Create(texture2D, new Rect(0f, 0f, pictureSize.x, pictureSize.y), pictureSize / 2f);
			picture.transform.SetParent(root_content.FindChild("guide/content/i"));
			picture.transform.localPosition = Vector3.zero;
			picture.transform.localScale = Vector3.one;
			((RectTransform)picture.GetComponent(typeof(RectTransform))).sizeDelta = pictureSize;
			// Uses the "scroll" layer, unlike the "UI" layer used for thumbnails.
			picture.layer = LayerMask.NameToLayer("scroll");
		}
		catch (Exception)
		{
			// A missing picture leaves the area empty, but the level text is still set.
			texture2D = null;
		}
		guideContentTxt.text = LanguageManager_js.GetText("UI.CE.GUIDE.txt" + selectedGuideLevel.ToString());
		// The text scroll position and the slider both go back to the top for the new level.
		Vector3 pos = guideContentScroll.transform.localPosition;
		pos.y = 0f;
		guideContentScroll.transform.localPosition = pos;
	}

	public virtual void SetupGuideButtons()
	{
		// Labels each guide button from its parent's numeric name: 0 gets the guide title and 1 to
		// 40 get the level text with "#" replaced by the number. Above 40, CE levels are numbered
		// from 1, so 43 shows as CE level 3.
		Component[] texts = root_buttons.FindChild("guideButtons").GetComponentsInChildren(typeof(Text), true);
		for (int i = 0; i < texts.Length; i++)
		{
			int level = UnityBuiltins.parseInt(((Text)texts[i]).transform.parent.name);
			if (level == 0)
			{
				((Text)texts[i]).text = LanguageManager_js.GetText("UI.CE.guide");
			}
			else if (level <= 40)
			{
				((Text)texts[i]).text = LanguageManager_js.GetText("UI.CE.GuideLevel").Replace("#", level.ToString());
			}
			else
			{
				((Text)texts[i]).text = LanguageManager_js.GetText("UI.CE.GuideLevelCE").Replace("#", (level - 40).ToString());
			}
		}
	}

	public static void EditorSetupGuideButtons()
	{
		// Editor helper: stacks the guide buttons 70 units apart, starting at y -27 and going down
		// in hierarchy order, and names them 0, 1, 2 and so on.
		Transform buttonsRoot = GameObject.Find("/UI_windows/windowExtras/window/content/up/buttons").transform;
		int y = -27;
		int index = 0;
		Component[] buttons = buttonsRoot.FindChild("guideButtons").GetComponentsInChildren(typeof(Button), true);
		for (int i = 0; i < buttons.Length; i++)
		{
			Vector3 pos = ((Button)buttons[i]).transform.localPosition;
			pos.y = y;
			((Button)buttons[i]).transform.localPosition = pos;
			y += -70;
			Button button = (Button)buttons[i];
			button.name = (index++).ToString();
		}
	}
}
