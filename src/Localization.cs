/*
 * Sets a static instance on Awake, and on Start loads per-language PNGs from
 * StreamingAssets/Localization into the extras and logo images. It also nudges those images by
 * optional offsets read from Localization/config.xml. Start begins the LoadXml coroutine before
 * loading images. For a local file that coroutine never yields, so @params is filled before the
 * lookups below; only the local-file branch fills @params at all. Image files are named
 * "<key>_<language>.png", and offset keys use the same "<key>_<language>" form. The menu logo is
 * the exception and uses the key "menu_logo_<language>".
 */
using System;
using System.Collections;
using System.IO;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using System.Xml;
using System.Collections.Generic;

[Serializable]
public class Localization : MonoBehaviour
{
	/// <summary>
	/// NonSerialized keeps Unity from serializing the field; it is set to the most recent instance
	/// to run Awake.
	/// </summary>
	[NonSerialized]
	public static Localization instance;

	/// <summary>
	/// Maps an image key to a pixel offset that is added to that object's localPosition. Later
	/// &lt;img&gt; entries with the same name overwrite earlier ones.
	/// </summary>
	private Dictionary<string,Vector2> @params = new Dictionary<string, Vector2>();

	public virtual void Awake()
	{
		Localization.instance = this;
	}

	public virtual void Start()
	{
		StartCoroutine(LoadXml());
		string label = iUI.instance.Language.ToString();
		Texture2D texture2D = null;
		Vector2 v = default(Vector2);
		texture2D = GetLocalizationImage("extras_" + label);
		// The CEController and MenuController instances must already exist here; each missing
		// child path is simply skipped.
		Transform extras = CEController.instance.transform.FindChild("back/back/extras");
		Image image;
		if (extras)
		{
			image = (Image)extras.GetComponent(typeof(Image));
			if (texture2D && image)
			{
				v = new Vector2((float)texture2D.width, (float)texture2D.height);
				image.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, v.x, v.y), v / 2f);
				image.SetNativeSize();
				// The offset is applied only after a texture and an Image were both found, so an
				// offset alone changes nothing.
				if (this.@params.ContainsKey("extras_" + label))
				{
					extras.transform.localPosition +=(Vector3)this.@params["extras_" + label];
				}
			}
		}
		texture2D = GetLocalizationImage("logo_" + label);
		Transform logo = CEController.instance.transform.FindChild("back/back/logo");
		Transform menuLogo = MenuController.instance.transform.FindChild("back/art/logo");
		if (texture2D)
		{
			v = new Vector2((float)texture2D.width, (float)texture2D.height);
			if (logo)
			{
				Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, v.x, v.y), v / 2f);
				image = (Image)logo.GetComponent(typeof(Image));
				if (image)
				{
					image.sprite = sprite;
					image.SetNativeSize();
					if (this.@params.ContainsKey("logo_" + label))
					{
						logo.transform.localPosition += (Vector3)this.@params["logo_" + label];
					}
				}
			}
			if (menuLogo)
			{
				// The menu logo uses a centred normalized pivot and 1 pixel per world unit,
				// because it is a SpriteRenderer rather than a UI Image.
				Sprite menuSprite = Sprite.Create(texture2D, new Rect(0f, 0f, v.x, v.y), new Vector2(0.5f, 0.5f), 1f);
				SpriteRenderer spriteRenderer = (SpriteRenderer)menuLogo.GetComponent(typeof(SpriteRenderer));
				if (spriteRenderer)
				{
					spriteRenderer.sprite = menuSprite;
					if (this.@params.ContainsKey("menu_logo_" + label))
					{
						menuLogo.transform.localPosition +=(Vector3) this.@params["menu_logo_" + label];
					}
				}
			}
		}
	}

	/// <summary>
	/// Always "/", used as the separator in the config path below.
	/// </summary>
	public virtual string slash
	{
		get
		{
			return "/";
		}
	}

	public virtual IEnumerator LoadXml()
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		string filePath = Path.Combine(Application.streamingAssetsPath, "Localization" + slash + "config.xml");
		// Paths with a scheme, such as streaming assets packed inside an archive, cannot be read
		// with File and are fetched with WWW instead.
		if ((filePath).Contains("://"))
		{
			WWW www = new WWW(filePath);
			yield return www;
			xml.LoadXml(www.text);
		}
		else
		{
			if (!File.Exists(filePath))
			{
				Debug.Log("Нет файла конфигурации с дополнительными параметрами");
			}
			else
			{
				try
				{
					xml.Load(filePath);
					// The dictionary is replaced only after Load succeeds, so a parse error keeps
					// the earlier entries.
					this.@params = new Dictionary<string, Vector2>();
					XmlNode config = xml.SelectSingleNode("config");
					XmlNode images = config.SelectSingleNode("images");
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(images.SelectNodes("img"));
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						if (!(current is XmlNode))
						{
							current = RuntimeServices.Coerce(current, typeof(XmlNode));
						}
						XmlNode img = ((XmlNode)current);
						// Every <img> needs x, y and name attributes, with x and y as integers. A
						// missing attribute throws an exception that the XmlException handler does
						// not catch.
						string x = img.Attributes.GetNamedItem("x").Value;
						UnityRuntimeServices.Update(enumerator, img);
						string y = img.Attributes.GetNamedItem("y").Value;
						UnityRuntimeServices.Update(enumerator, img);
						string name = img.Attributes.GetNamedItem("name").Value;
						UnityRuntimeServices.Update(enumerator, img);
						this.@params[name] = new Vector2((float)UnityBuiltins.parseInt(x), (float)UnityBuiltins.parseInt(y));
					}
				}
				catch (XmlException exc)
				{
					Debug.Log(exc);
				}
			}
		}
	}

	public virtual Texture2D GetLocalizationImage(string file)
	{
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] data = null;
		Texture2D texture2D = null;
		try
		{
			fileStream = new FileStream(Application.streamingAssetsPath + "/Localization/" + file + ".png", FileMode.Open, FileAccess.Read, FileShare.Read);
			binaryReader = new BinaryReader(fileStream);
			// Reads at most 10,000,000 bytes, so a larger PNG would be cut short.
			data = binaryReader.ReadBytes(10000000);
			fileStream.Close();
			// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded PNG.
			texture2D = new Texture2D(1, 1);
			texture2D.LoadImage(data);
			return texture2D;
		}
		catch (Exception)
		{
			// Any failure, including a missing file, returns null, which the callers in Start test
			// before use.
			return null;
		}
	}
}
