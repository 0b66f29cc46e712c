/// <summary>
/// Draws colored line lists with immediate-mode GL, captures camera screenshots to disk, rebuilds a
/// sprite mesh as a radial progress fill, and drives several tk2d and Unity UI widgets. The lines
/// and ui_helper components register themselves as static instances in Awake for other code to
/// reach. Screenshot capture is split in two: TakeScreenshot stores a filename and sets a flag, and
/// the next LateUpdate renders, encodes and writes the image. The progress bar reads its sprite
/// mesh once on first use, and each change to Progress regenerates the triangle fan from that
/// cached geometry. The button, frame and helper classes look up child objects by fixed names and
/// resize, highlight or wire sound callbacks onto them.
/// </summary>
[System.Serializable]
public struct Line
{
	public UnityEngine.Vector3 from;
	public UnityEngine.Vector3 to;
}
[System.Serializable]
public class lines : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	static public lines instance;
	/// <summary>
	/// Found from "/Level" in Awake, so a scene without that object throws there. Its
	/// localToWorldMatrix is applied in Gizmos_DrawLine, so Line coordinates are in Level's local
	/// space.
	/// </summary>
	private UnityEngine.Transform root;
	public UnityEngine.Material lineMaterial;
	private UnityEngine.Material material;
	/// <summary>
	/// Set by TakeScreenshot and cleared by LateUpdate once the file is written.
	/// </summary>
	public bool takeScreenShot;
	private string screenshotFilename;
	public lines()
	{
	}
	public virtual void Awake()
	{
		lines.instance = this;
		this.root = UnityEngine.GameObject.Find("/Level").transform;
		this.material = new UnityEngine.Material(UnityEngine.Shader.Find("tk2d/BlendVertexColor"));
		// Builds an unlit, alpha-blended material from inline shader source that uses only vertex
		// position and color, with depth writes and culling off. It is assigned over any material
		// set in the inspector.
		this.lineMaterial = new UnityEngine.Material("Shader " + "\u0022" + "Lines/Colored Blended" + "\u0022" + " {" + "SubShader { Pass { " + " Blend SrcAlpha OneMinusSrcAlpha " + " ZWrite Off Cull Off Fog { Mode Off } " + " BindChannels {" + " Bind \u0022" + "vertex" + "\u0022" + ", vertex Bind \u0022" + "color" + "\u0022" + ", color }" + "} } }");
	}
	/// <summary>
	/// Must run while a camera is rendering, as it does from OnPostRender, because GL calls draw
	/// into the current render target. Mode 1 is GL.LINES, so every Line becomes one separate
	/// segment in a single color, and an empty array draws nothing.
	/// </summary>
	public virtual void Gizmos_DrawLine(Line[] lines, UnityEngine.Color color)
	{
		this.lineMaterial.SetPass(0);
		UnityEngine.GL.MultMatrix(this.root.localToWorldMatrix);
		UnityEngine.GL.Begin(1);
		UnityEngine.GL.Color(color);
		int i = 0;
		Line[] aclines = lines;
		for (i = 0; i < aclines.Length; ++i)
		{
			UnityEngine.GL.Vertex(aclines[i].from);
			UnityEngine.GL.Vertex(aclines[i].to);
		}
		UnityEngine.GL.End();
	}
	/// <summary>
	/// Unity calls this only when the component sits on a camera, after that camera renders. The
	/// waypoint overlay is always drawn; the editor overlay is drawn only while the editor is
	/// active.
	/// </summary>
	public virtual void OnPostRender()
	{
		WayPointsController.instance.OnDrawGizmos1();
		if (EditorController.instance.Active) EditorController.instance.OnDrawGizmos1();
	}
	/// <summary>
	/// Capture is deferred to the next LateUpdate. A second call before then replaces the filename,
	/// so only one file is written.
	/// </summary>
	public virtual void TakeScreenshot(string filename)
	{
		this.screenshotFilename = filename;
		this.takeScreenShot = true;
	}
	public virtual void LateUpdate()
	{
		if (this.takeScreenShot)
		{
			// The output is a fixed 1366x768, whatever the screen size.
			int w = 1366;
			int h = 768;
			UnityEngine.RenderTexture renderTexture = new UnityEngine.RenderTexture(w, h, 24);
			// The camera must target the texture before Render, and the texture must be made
			// active before ReadPixels, which reads from the active render target. Both are reset
			// to null afterwards so the camera draws to the screen again.
			this.camera.targetTexture = renderTexture;
			UnityEngine.Texture2D screenShot = new UnityEngine.Texture2D(w, h, UnityEngine.TextureFormat.RGB24, false);
			this.camera.Render();
			UnityEngine.RenderTexture.active = renderTexture;
			screenShot.ReadPixels(new UnityEngine.Rect(0, 0, w, h), 0, 0);
			this.camera.targetTexture = null;
			UnityEngine.RenderTexture.active = null;
			UnityEngine.Object.Destroy(renderTexture);
			byte[] bytes = screenShot.EncodeToJPG();
			UnityEngine.Object.Destroy(screenShot);
			// WriteAllBytes replaces an existing file. If it throws, the flag below is never
			// cleared and the capture repeats next frame.
			System.IO.File.WriteAllBytes(this.screenshotFilename, bytes);
			this.takeScreenShot = false;
		}
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
public class path : UnityEngine.MonoBehaviour
{
	public path()
	{
	}
	public virtual void Start()
	{
	}
	public virtual void del()
	{
		// Destroys the parent GameObject, which takes this object with it. Throws if the transform
		// has no parent.
		UnityEngine.Object.Destroy(this.transform.parent.gameObject);
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
public class progressbar : UnityEngine.MonoBehaviour
{
	private UnityEngine.Mesh mesh;
	private tk2dSprite spr;
	public int segments;
	public float progress;
	/// <summary>
	/// Written after each rebuild but not read in this class.
	/// </summary>
	private float _progress;
	public bool inverted;
	private UnityEngine.Vector3 center;
	private float width;
	private float height;
	private float[] xx;
	private float[] yy;
	private float uv_width;
	private float uv_height;
	private UnityEngine.Vector2 uv_center;
	public progressbar()
	{
		this.segments = 200;
		this.progress = 100f;
	}
	public virtual void Start()
	{
		// Guarded so the Progress setter can run this before Unity's own Start without the cached
		// geometry being read twice.
		if ((bool)this.mesh) return;
		this.spr = ((tk2dSprite)(this.GetComponent(typeof(tk2dSprite))));
		this.mesh = ((UnityEngine.MeshFilter)(this.GetComponent(typeof(UnityEngine.MeshFilter)))).mesh;
		// Extents are half-sizes, so the fan's radius spans from the center to the sprite's edges
		// on each axis.
		this.center = this.mesh.bounds.center;
		this.width = this.mesh.bounds.extents.x;
		this.height = this.mesh.bounds.extents.y;
		// Reads the first four UVs, which assumes a quad mesh. With x UVs from 0.25 to 0.75,
		// uv_width is 0.5 and uv_center.x is 0.5.
		this.xx = new float[]{this.mesh.uv[0].x, this.mesh.uv[1].x, this.mesh.uv[2].x, this.mesh.uv[3].x};
		this.yy = new float[]{this.mesh.uv[0].y, this.mesh.uv[1].y, this.mesh.uv[2].y, this.mesh.uv[3].y};
		this.uv_width = UnityEngine.Mathf.Max(this.xx) - UnityEngine.Mathf.Min(this.xx);
		this.uv_height = UnityEngine.Mathf.Max(this.yy) - UnityEngine.Mathf.Min(this.yy);
		this.uv_center = new UnityEngine.Vector2(UnityEngine.Mathf.Min(this.xx) + this.uv_width / 2f, UnityEngine.Mathf.Min(this.yy) + this.uv_height / 2f);
	}
	/// <summary>
	/// Replaces the mesh with a triangle fan around the cached center: vertex 0 is the hub and
	/// vertices 1..ns+1 lie on the rim. For example, 200 segments at progress 37.5 gives da = 1.8
	/// degrees and ns = 75, so 77 vertices and 75 triangles (225 indices).
	/// </summary>
	public virtual void Circle()
	{
		this.progress = UnityEngine.Mathf.Clamp(this.progress, 0f, 100f);
		this.segments = UnityEngine.Mathf.Clamp(this.segments, 3, 400);
		float segs = this.segments;
		int i = 0;
		float da = 360f / segs;
		// Truncates, so a fill smaller than one segment produces no triangles. Progress 0 gives
		// two vertices and an empty triangle list.
		int ns = ((int)(segs * this.progress / 100f));
		UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[ns + 2];
		UnityEngine.Vector3[] normals = new UnityEngine.Vector3[ns + 2];
		UnityEngine.Color[] colors = new UnityEngine.Color[ns + 2];
		UnityEngine.Vector2[] uv = new UnityEngine.Vector2[ns + 2];
		int[] triangles = new int[ns * 3];
		vertices[0] = this.center;
		uv[0] = this.uv_center;
		for (i = 1; i <= ns + 1; ++i)
		{
			// Sine for x and cosine for y start the sweep at the top and advance clockwise.
			// Inverted mirrors x so the sweep runs the other way.
			float x = UnityEngine.Mathf.Sin((i - 1) * da * 3.14159274f / 180f);
			float y = UnityEngine.Mathf.Cos((i - 1) * da * 3.14159274f / 180f);
			if (this.inverted) x *= -1;
			vertices[i] = new UnityEngine.Vector3(x * this.width, y * this.height, 0f) + this.center;
			uv[i] = new UnityEngine.Vector2(this.uv_center.x + x * this.uv_width / 2f, this.uv_center.y + y * this.uv_height / 2f);
			// Skips the last iteration, which only adds the closing rim vertex and has no triangle
			// of its own.
			if ((i - 1) * 3 + 2 < triangles.Length)
			{
				triangles[(i - 1) * 3] = 0;
				// The mirrored vertices reverse the winding order, so the index order is swapped
				// to keep triangles facing the same way.
				if (this.inverted)
				{
					triangles[(i - 1) * 3 + 1] = i + 1;
					triangles[(i - 1) * 3 + 2] = i + 0;
				}
				else
				{
					triangles[(i - 1) * 3 + 1] = i + 0;
					triangles[(i - 1) * 3 + 2] = i + 1;
				}
			}
		}
		for (i = 0; i < normals.Length; ++i)
		{
			normals[i] = UnityEngine.Vector3.up;
			// The whole fan takes the sprite's current color; later color changes show only after
			// the next rebuild.
			colors[i] = this.spr.color;
		}
		this.mesh.Clear();
		this.mesh.vertices = vertices;
		this.mesh.triangles = triangles;
		this.mesh.uv = uv;
		this.mesh.colors = colors;
		this.mesh.normals = normals;
		this._progress = this.progress;
	}
	virtual public object Progress
	{
		set
		{
			if (!this.mesh) this.Start();
			if (this.progress == ((float)System.Convert.ToDouble(value))) return;
			this.progress = ((float)System.Convert.ToDouble(value));
			this.Circle();
		}
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
public class UIAnimEvents : UnityEngine.MonoBehaviour
{
	public bool shakeAnim;
	public UIAnimEvents()
	{
	}
	/// <summary>
	/// Shows the "back" child of "1", hides every sprite under star_fly_1 including inactive ones,
	/// stops its particle effect and starts the shake. Unlike the 2 and 3 variants, it runs without
	/// checking whether star_fly_1 is active.
	/// </summary>
	public virtual void StarFlyEnd1()
	{
		UnityEngine.Transform s = this.transform.FindChild("1");
		s.FindChild("back").active = true;
		tk2dSprite p;
		int i = 0;
		UnityEngine.Component[] acps = this.transform.FindChild("star_fly_1").GetComponentsInChildren(typeof(tk2dSprite), true);
		for (i = 0; i < acps.Length; ++i)
		{
			p = ((tk2dSprite)acps[i]);
			p.renderer.enabled = false;
		}
		((UnityEngine.ParticleSystem)(((UnityEngine.Component)this.transform.FindChild("star_fly_1/fx")).GetComponent(typeof(UnityEngine.ParticleSystem)))).Stop();
		this.StartCoroutine(this.Shake());
	}
	public virtual void StarFlyEnd2()
	{
		// Returns without changes when star_fly_2 is inactive.
		if (!this.transform.FindChild("star_fly_2").active) return;
		UnityEngine.Transform s = this.transform.FindChild("2");
		s.FindChild("back").active = true;
		tk2dSprite p;
		int i = 0;
		UnityEngine.Component[] acps = this.transform.FindChild("star_fly_2").GetComponentsInChildren(typeof(tk2dSprite), true);
		for (i = 0; i < acps.Length; ++i)
		{
			p = ((tk2dSprite)acps[i]);
			p.renderer.enabled = false;
		}
		((UnityEngine.ParticleSystem)(((UnityEngine.Component)this.transform.FindChild("star_fly_2/fx")).GetComponent(typeof(UnityEngine.ParticleSystem)))).Stop();
		this.StartCoroutine(this.Shake());
	}
	public virtual void StarFlyEnd3()
	{
		// Same guard as StarFlyEnd2, for star_fly_3.
		if (!this.transform.FindChild("star_fly_3").active) return;
		UnityEngine.Transform s = this.transform.FindChild("3");
		s.FindChild("back").active = true;
		tk2dSprite p;
		int i = 0;
		UnityEngine.Component[] acps = this.transform.FindChild("star_fly_3").GetComponentsInChildren(typeof(tk2dSprite), true);
		for (i = 0; i < acps.Length; ++i)
		{
			p = ((tk2dSprite)acps[i]);
			p.renderer.enabled = false;
		}
		((UnityEngine.ParticleSystem)(((UnityEngine.Component)this.transform.FindChild("star_fly_3/fx")).GetComponent(typeof(UnityEngine.ParticleSystem)))).Stop();
		this.StartCoroutine(this.Shake());
	}
	/// <summary>
	/// Bobs the grandparent transform for about half a second (tmr grows by 2 per second). If a
	/// shake is already running, it clears the flag and waits one frame so that loop exits, then
	/// takes over.
	/// </summary>
	public virtual System.Collections.IEnumerator Shake()
	{
		if (this.shakeAnim)
		{
			this.shakeAnim = false;
			yield return null;
		}
		this.shakeAnim = true;
		UnityEngine.Transform w = this.transform.parent.parent;
		float tmr = 0f;
		while (!(tmr >= 1f) && this.shakeAnim)
		{
			tmr += UnityEngine.Time.deltaTime * 2f;
			UnityEngine.Vector3 position = w.localPosition;
			// Moves y from -29 up to -25 along a quarter sine. At tmr 0.5 this is -29 + 0.707 * 4,
			// about -26.17.
			position.y = -29 + UnityEngine.Mathf.Sin(tmr * 3.14159274f / 2f) * 4;
			w.localPosition = position;
			yield return null;
		}
		// Only a shake that finished uninterrupted snaps to its rest position, which also sets x
		// and z to 0.
		if (this.shakeAnim) w.localPosition = new UnityEngine.Vector3(0f, -25, 0f);
		this.shakeAnim = false;
	}
	public virtual void WinnerStarEvent()
	{
		// Only the star whose parent is named "03" plays the cup.
		if (this.transform.parent.name == "03") windowWinner.instance.PlayCup();
	}
	public virtual void WinnerShake()
	{
		windowWinner.instance.Shake();
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class ui_button : UnityEngine.MonoBehaviour
{
	public int width;
	private int height;
	private tk2dSlicedSprite frame;
	private UnityEngine.BoxCollider boxcollider;
	private tk2dSlicedSprite _tophl_for_rt;
	private UnityEngine.Transform _l;
	private UnityEngine.Transform _r;
	private tk2dSlicedSprite hl;
	private float alfa;
	private clickable cl;
	public ui_button()
	{
		this.height = 54;
	}
	public virtual void Start()
	{
		// Without a clickable component, there is no press scaling. Update then fails once a
		// highlight child exists, because it reads cl.MouseOver.
		this.cl = ((clickable)(this.GetComponent(typeof(clickable))));
		if ((bool)this.cl)
		{
			this.cl.OnDown = g => this.btnDown();
			this.cl.OnUp = g => this.btnUp();
		}
	}
	public virtual void btnDown()
	{
		this.transform.localScale = new UnityEngine.Vector3(0.9f, 0.9f, 1f);
	}
	public virtual void btnUp()
	{
		this.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
	}
	/// <summary>
	/// Caches child references by name; "frame" is required, and GetComponent on a missing child
	/// throws. The optional children are looked up each time, and the highlight is reset to fully
	/// transparent.
	/// </summary>
	public virtual void OnEnable()
	{
		UnityEngine.Transform t = null;
		this.frame = ((tk2dSlicedSprite)(((UnityEngine.Component)this.transform.FindChild("frame")).GetComponent(typeof(tk2dSlicedSprite))));
		this.boxcollider = ((UnityEngine.BoxCollider)(this.GetComponent(typeof(UnityEngine.BoxCollider))));
		t = this.transform.FindChild("_tophl_for_rt");
		if ((bool)t) this._tophl_for_rt = ((tk2dSlicedSprite)(((UnityEngine.Component)t).GetComponent(typeof(tk2dSlicedSprite))));
		t = this.transform.FindChild("left");
		if ((bool)t) this._l = t;
		t = this.transform.FindChild("right");
		if ((bool)t) this._r = t;
		this.alfa = 0f;
		t = this.transform.FindChild("hl");
		if ((bool)t)
		{
			this.hl = ((tk2dSlicedSprite)(((UnityEngine.Component)t).GetComponent(typeof(tk2dSlicedSprite))));
			UnityEngine.Color color = this.hl.color;
			color.a = 0;
			this.hl.color = color;
		}
	}
	public virtual void Click()
	{
		// Clearing MouseOver lets Update fade the highlight out after a click, even while the
		// pointer stays over the button.
		this.cl.MouseOver = false;
		bgMusic.inst.play("button");
	}
	public virtual void Update()
	{
		if (!this.hl) return;
		// The highlight fades in or out over half a second. Color is reassigned only when alpha
		// actually changes.
		if (this.cl.MouseOver) this.alfa += Time2.deltaTime * 2f; else this.alfa -= Time2.deltaTime * 2f;
		this.alfa = UnityEngine.Mathf.Clamp(this.alfa, 0f, 1f);
		if (!(this.hl.color.a == this.alfa))
		{
			UnityEngine.Color color = this.hl.color;
			color.a = this.alfa;
			this.hl.color = color;
		}
	}
	/// <summary>
	/// Calls OnEnable first so the references are current even when the component has not been
	/// enabled yet, which also resets the highlight alpha. With width 201, integer division gives
	/// hw 100, so the side pieces sit at -100 and 100.
	/// </summary>
	public virtual void SetSize()
	{
		this.OnEnable();
		int hw = this.width / 2;
		this.frame.dimensions = new UnityEngine.Vector2((float)this.width, (float)this.height);
		// The highlight is 70 units wider than the frame and uses a fixed height of 51.
		if ((bool)this.hl) this.hl.dimensions = new UnityEngine.Vector2((float)(this.width + 70), 51f);
		if ((bool)this.boxcollider) this.boxcollider.size = new UnityEngine.Vector2((float)this.width, (float)this.height);
		if ((bool)this._l)
		{
			UnityEngine.Vector3 leftPosition = this._l.localPosition;
			leftPosition.x = -hw;
			this._l.localPosition = leftPosition;
		}
		if ((bool)this._r)
		{
			UnityEngine.Vector3 rightPosition = this._r.localPosition;
			rightPosition.x = hw;
			this._r.localPosition = rightPosition;
		}
		if ((bool)this._tophl_for_rt) this._tophl_for_rt.dimensions = new UnityEngine.Vector2((float)this.width, (float)this.height);
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class ui_frame : UnityEngine.MonoBehaviour
{
	public int width;
	public int height;
	private UnityEngine.Transform frame_ur;
	private UnityEngine.Transform frame_ul;
	private UnityEngine.Transform frame_dr;
	private UnityEngine.Transform frame_dl;
	private tk2dSlicedSprite frame_u;
	private tk2dSlicedSprite frame_d;
	private tk2dSlicedSprite frame_l;
	private tk2dSlicedSprite frame_r;
	private UnityEngine.Transform frame_header;
	private UnityEngine.Transform frame_footer;
	private UnityEngine.Transform frame_content;
	private UnityEngine.Transform frame;
	public ui_frame()
	{
	}
	/// <summary>
	/// All four edge sprites are required; a missing "frame/u", "frame/d", "frame/l" or "frame/r"
	/// child throws NullReferenceException.
	/// </summary>
	public virtual void OnEnable()
	{
		this.frame = this.transform.FindChild("frame");
		this.frame_ur = this.transform.FindChild("frame/corner_ur");
		this.frame_ul = this.transform.FindChild("frame/corner_ul");
		this.frame_dr = this.transform.FindChild("frame/corner_dr");
		this.frame_dl = this.transform.FindChild("frame/corner_dl");
		this.frame_u = ((tk2dSlicedSprite)(((UnityEngine.Component)this.transform.FindChild("frame/u")).GetComponent(typeof(tk2dSlicedSprite))));
		this.frame_d = ((tk2dSlicedSprite)(((UnityEngine.Component)this.transform.FindChild("frame/d")).GetComponent(typeof(tk2dSlicedSprite))));
		this.frame_l = ((tk2dSlicedSprite)(((UnityEngine.Component)this.transform.FindChild("frame/l")).GetComponent(typeof(tk2dSlicedSprite))));
		this.frame_r = ((tk2dSlicedSprite)(((UnityEngine.Component)this.transform.FindChild("frame/r")).GetComponent(typeof(tk2dSlicedSprite))));
		this.frame_header = this.transform.FindChild("header");
		this.frame_footer = this.transform.FindChild("footer");
		this.frame_content = this.transform.FindChild("content");
	}
	public virtual void Update()
	{
	}
	public virtual void Main()
	{
	}
}
[System.Serializable]
public class ui_helper : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	static public ui_helper instance;
	public UnityEngine.Shader shader;
	public UnityEngine.Shader shaderHL;
	public UnityEngine.RenderTexture rtHL;
	public UnityEngine.GameObject fadePrefab;
	public UnityEngine.AnimationCurve animWindowCurve;
	public ui_window[] _windowStack;
	public ui_helper()
	{
		this._windowStack = new ui_window[0];
	}
	public virtual void Awake()
	{
		ui_helper.instance = this;
		this.shader = UnityEngine.Shader.Find("GAME/2DBackfaceCulled");
		this.shaderHL = UnityEngine.Shader.Find("tk2d/AdditiveVertexColor");
		// Replaces any serialized window list, so the stack always starts empty at runtime.
		this._windowStack = new ui_window[0];
	}
	public virtual void Start()
	{
		this.SetupUIButtons();
	}
	virtual public void SetupUIButtons()
	{
		// Collects buttons under this object and under "/Map/back/ui", including inactive ones. A
		// scene without that path throws here.
		UnityEngine.Component[] acbtns = this.GetComponentsInChildren(typeof(UnityEngine.UI.Button), true);
		acbtns = (UnityEngine.Component[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(UnityEngine.Component), acbtns, (UnityEngine.Component[])((UnityEngine.Component)UnityEngine.GameObject.Find("/Map").transform.FindChild("back/ui")).GetComponentsInChildren(typeof(UnityEngine.UI.Button), true));
		UnityEngine.Component p;
		UnityEngine.Transform t;
		UnityEngine.UI.Text tt;
		UnityEngine.UI.Shadow s;
		UnityEngine.EventSystems.EventTrigger ev;
		UnityEngine.EventSystems.EventTrigger.Entry ev_onenter;
		UnityEngine.EventSystems.EventTrigger.Entry ev_onexit;
		int i = 0;
		UnityEngine.Component[] ac = acbtns;
		for (i = 0; i < ac.Length; i++)
		{
			p = ac[i];
			t = p.transform.FindChild("Text");
			if ((bool)t)
			{
				tt = ((UnityEngine.UI.Text)(((UnityEngine.Component)t).GetComponent(typeof(UnityEngine.UI.Text))));
				if ((bool)tt)
				{
					// The Shadow check is made on the button's own object, but a new shadow is
					// added to the text object, with offset (2,-2) and alpha 0.
					s = ((UnityEngine.UI.Shadow)(p.GetComponent(typeof(UnityEngine.UI.Shadow))));
					if (!s)
					{
						s = ((UnityEngine.UI.Shadow)(((UnityEngine.Component)tt).gameObject.AddComponent(typeof(UnityEngine.UI.Shadow))));
						s.effectDistance = new UnityEngine.Vector2(2, -2);
						UnityEngine.Color shadowColor = s.effectColor;
						shadowColor.a = 0;
						s.effectColor = shadowColor;
					}
				}
			}
			ev = ((UnityEngine.EventSystems.EventTrigger)(p.GetComponent(typeof(UnityEngine.EventSystems.EventTrigger))));
			if (!ev)
			{
				// Buttons without an EventTrigger get no hover sounds; print receives the null
				// component.
				print(ev);
			}
			else
			{
				// Each button gets its own handler objects holding the array and its index. Every
				// loop iteration therefore keeps its own button instead of sharing the loop
				// variable.
				ui_helper.PointerEnterHandler enterHandler = new ui_helper.PointerEnterHandler(ac, i);
				ui_helper.PointerExitHandler exitHandler = new ui_helper.PointerExitHandler(ac, i);
				ev_onenter = new UnityEngine.EventSystems.EventTrigger.Entry();
				ev_onenter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
				ev_onenter.callback.AddListener(eventData => enterHandler.Invoke());
				ev_onexit = new UnityEngine.EventSystems.EventTrigger.Entry();
				ev_onexit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
				ev_onexit.callback.AddListener(eventData => exitHandler.Invoke());
				// Clearing first discards any trigger entries set in the inspector and leaves
				// exactly the enter and exit entries.
				ev.delegates.Clear();
				ev.delegates.Add(ev_onenter);
				ev.delegates.Add(ev_onexit);
			}
		}
	}
	/// <summary>
	/// Copies the array with the window appended. Null or destroyed windows are ignored, and
	/// duplicates are allowed.
	/// </summary>
	virtual public void windowStackAdd(ui_window wnd)
	{
		if (!wnd) return;
		this._windowStack = (ui_window[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(ui_window), this._windowStack, new ui_window[]{wnd});
	}
	virtual public void windowStackDel(ui_window wnd)
	{
		if (!wnd) return;
		// Converts to a UnityScript Array for its Remove, then copies back to a typed array.
		UnityScript.Lang.Array a = (UnityScript.Lang.Array)(System.Array)this._windowStack;
		a.Remove(wnd);
		_windowStack = (ui_window[])a.ToBuiltin(typeof(ui_window));
	}
	virtual public int windowStack
	{
		get
		{
			return this._windowStack.Length;
		}
	}
	virtual public object TempHide
	{
		set
		{
			// True pushes the object far back to z -10000; false restores z -10. Any value is
			// interpreted by Boo truthiness.
			int t = (!Boo.Lang.Runtime.RuntimeServices.ToBool(value) ? -10 : -10000);
			UnityEngine.Vector3 position = ((UnityEngine.Component)this).transform.localPosition;
			position.z = t;
			((UnityEngine.Component)this).transform.localPosition = position;
		}
	}
	public virtual void Main()
	{
	}
	[System.Serializable]
	internal class PointerEnterHandler
	{
		internal UnityEngine.Component[] buttons;
		internal int index;
		public PointerEnterHandler(UnityEngine.Component[] ap, int bi) : base()
		{
			this.buttons = ap;
			this.index = bi;
		}
		/// <summary>
		/// The button's transform is looked up at call time from the shared array.
		/// </summary>
		public void Invoke()
		{
			CallSound.instance.btnIn(this.buttons[this.index].transform);
		}
	}
	[System.Serializable]
	internal class PointerExitHandler
	{
		internal UnityEngine.Component[] buttons;
		internal int index;
		public PointerExitHandler(UnityEngine.Component[] ap, int bi) : base()
		{
			this.buttons = ap;
			this.index = bi;
		}
		public void Invoke()
		{
			CallSound.instance.btnOut(this.buttons[this.index].transform);
		}
	}
}
