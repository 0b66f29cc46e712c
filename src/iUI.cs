/*
 * Runs a level's HUD as one MonoBehaviour reached through the static instance. It keeps six
 * resource counters with their limits and levels and draws them in the upper panel. It also fades
 * a floating info panel over the active building and shows item icons, progress bars, speech
 * clouds, selection frames, notifications and extras panels. Awake caches child transforms and
 * hooks up background clicks before Start builds the highlight render textures and calls Reset.
 * Most visuals are coroutines that run each frame until GameController.instance.activeBuilding
 * changes or a shared flag such as _updateInfo or select_forcedbreak ends them. Application pause
 * and focus events are merged into one overlay that freezes Time.timeScale and audio.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class iUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Until this component has awoken it is null, so other code that reads
    /// instance, including IsEnaughResources and AnimNoResources here, needs Awake to have run
    /// first.
    /// </summary>
    public static iUI instance;

    private bool _showInfo;
    /// <summary>
    /// Current amounts, six entries. Indices 0 to 4 are drawn in labels r1 to r5 and index 5 in the
    /// happines label, in that order (see DrawResources and AnimNoResources).
    /// </summary>
    private int[] _resources = new int[6];
    /// <summary>
    /// Per-resource caps, where zero means no cap. Setting a positive cap lowers any
    /// _resources_level entry that is above it.
    /// </summary>
    private int[] _resources_limit = new int[6];
    /// <summary>
    /// Per-resource levels. The ResourcesLevel setter clamps each one to the matching
    /// _resources_limit entry whenever that limit is nonzero.
    /// </summary>
    private int[] _resources_level = new int[6];
    private Transform _root;
    private Transform _infoPanel;
    private Transform _infoNoMoreItems;
    private Transform _itemIcon;
    /// <summary>
    /// Number of extras panels currently stacked. Each new one is placed 115 units below the
    /// previous one, and cePanelOpenCounterDecrease lowers the count when a panel is destroyed.
    /// </summary>
    private int cePanelOpenCounter;
    private Transform _UIPanelT;
    private UIPanel _uiPanel;
    private Image timer;
    private Transform buildingSelect;
    private Image iconBlock;
    public Language_js Language = Language_js.Russian;
    public int Difficult;
    private RenderTexture HLTexture;
    private RenderTexture HLTextureLevel1;
    public GameObject ObjectHL;
    public GameObject ObjectHLLevel1;
    public Transform buildPlaceUI;
    private Text workersIndicator;
    private bool _updateInfo;
    private tk2dCamera _camui;
    private Transform star1ob;
    private Transform star2ob;
    public bool MouseAtUIPanelButton;
    /// <summary>
    /// Transforms whose AnimBulk pulse is still running. A second AnimBulk call for a transform
    /// already listed here returns at once, so two pulses never fight over its scale.
    /// </summary>
    private Transform[] bulkTransforms = new Transform[0];
    private BuildingComponent _cloudBuilding;
    private Unit _cloudUnit;
    /// <summary>
    /// Progress panels created by ShowProgress that have not been removed yet. Reset destroys all
    /// of them and empties the array.
    /// </summary>
    private GameObject[] progressPanels = new GameObject[0];
    /// <summary>
    /// Seconds left on the current notification. A value above zero means NotificationAnim is still
    /// running, so ShowNotification only extends it instead of starting a second one.
    /// </summary>
    private float notificationTmr;
    /// <summary>
    /// Set by SetupInfoPanelDesk. While it is true, UpdateInfo() does nothing, and ShowInfoAnim
    /// clears it when its panel closes.
    /// </summary>
    private bool _infoPanelAfterClick;
    /// <summary>
    /// True from the start of an info-panel fade until a hide fade finishes. UpdateInfo() only
    /// raises _updateInfo while it is set.
    /// </summary>
    private bool InfoPanel_active;
    /// <summary>
    /// Latest OnApplicationPause and OnApplicationFocus values: 1 for true, 0 for false, and -1
    /// when no event has arrived since showpausefocusinfo last evaluated them.
    /// </summary>
    private int infopause = -1;
    private int infofocus = -1;
    private int prevfocus = -1;
    private int prevpause = -1;
    private int prevstate = -1;
    /// <summary>
    /// Time.timeScale saved when the pause overlay appears. It is written back when the overlay is
    /// hidden.
    /// </summary>
    private float savedTimeScale = -1;
    private bool _alternativeLookForTillian;
    /// <summary>
    /// Realtime stamp taken when focus loss and pause arrive together. clearstack zeroes it two
    /// frames later, and a pause-only resume inside that window keeps the game paused.
    /// </summary>
    private float states;
    private bool _CursorOverUI;
    public bool Fires;
    public int FiresFirstDelay;
    public int FiresNextDelay;
    public int FiresMax;
    
    /// <summary>
    /// Direction of the running info-panel fade. wait means no fade is running, so the next
    /// UpdateInfoPanelAnim call starts one.
    /// </summary>
    private InfoPanelAnimType IPAnimType;
    /// <summary>
    /// Building that was active when the last fade request came in. It is null once a fade
    /// completes.
    /// </summary>
    private BuildingComponent IPBuilding;
    private int nn;
    /// <summary>
    /// Incremented on each UpdateSelectBuilding call and copied into a local there.
    /// </summary>
    private int usb;
    private ReachableType select_rt;
    private BuildingComponent select_b;
    /// <summary>
    /// Set by every new UpdateSelectBuilding call so that any earlier instance still looping leaves
    /// its loop on the next frame.
    /// </summary>
    private bool select_forcedbreak;
    private Transform pausePlane;
    private bool showingpausefocus;
    public Texture2D test_texture;


    public iUI()
    {
    }

    public virtual void test()
    {
        print(1);
    }

    /// <summary>
    /// Resolves child transforms by fixed paths under root, so renaming any of those hierarchy
    /// nodes breaks the lookups below. The language file is loaded before the label loops because
    /// each loop treats a label's current text as a key and replaces it with the translation.
    /// Running these loops a second time would look up translated text as keys.
    /// </summary>
    public virtual void Awake()
    {
        instance = this;
        timer = (Image)root.FindChild("time/fill").gameObject.GetComponent(typeof(Image));
        star1ob = root.FindChild("time/star1");
        star2ob = root.FindChild("time/star2");
        iconBlock = (Image)root.FindChild("iconBlock").gameObject.GetComponent(typeof(Image));
        buildingSelect = root.FindChild("buildingSelect");
        buildPlaceUI = root.FindChild("buildPlaceUI");
        _UIPanelT = root.FindChild("UIPanel");
        _itemIcon = root.FindChild("ItemIcon");
        workersIndicator = (Text)root.FindChild("upperPanel/panel/r6/t").gameObject.GetComponent(typeof(Text));
        ((clickable)GameObject.Find("/Level/Background").GetComponent(typeof(clickable))).OnDown = g => ClickBackground();
        ((clickable)GameObject.Find("/Level/Background").GetComponent(typeof(clickable))).OnIn = g => InBackground();
        ((clickable)GameObject.Find("/Level/Background").GetComponent(typeof(clickable))).OnOut = g => OutBackground();
        LoadLanguage(Language);
        _infoNoMoreItems = root.FindChild("InfoNoItems");
        foreach (Text label in _infoNoMoreItems.gameObject.GetComponentsInChildren(typeof(Text), true))
            label.text = LanguageManager_js.GetText(label.text);
        pausePlane = this.transform.FindChild("root/focusout");
        foreach (Text label in pausePlane.gameObject.GetComponentsInChildren(typeof(Text), true))
            label.text = LanguageManager_js.GetText(label.text);
        foreach (Text label in root.FindChild("upperPanel/panel").gameObject.GetComponentsInChildren(typeof(Text), true))
            if (label.transform.parent.name == "hint")
                label.text = LanguageManager_js.GetText(label.text);
        foreach (Text label in root.FindChild("dialogue").gameObject.GetComponentsInChildren(typeof(Text), true))
            if (label.transform.name == "btnSkip")
                label.text = LanguageManager_js.GetText(label.text);
    }

    /// <summary>
    /// The help button appears only in CE mode. ResolutionChanged runs once here so the highlight
    /// textures exist before the first resize is noticed. Reset then clears fires, panels and
    /// progress bars.
    /// </summary>
    public virtual void Start()
    {
        root.FindChild("upperPanel/panel/btnHelp").gameObject.SetActive(GameModes.instance.CE);
        StartCoroutine_Auto(ResolutionMonitor());
        ResolutionChanged();
        StartCoroutine_Auto(Dialogue.instance.LoadXml(Language));
        mouseOverFX();
        Reset();
    }

    /// <summary>
    /// Lazily caches the first child of this transform. Unity's bool conversion also treats a
    /// destroyed transform as missing, so the child is looked up again after that.
    /// </summary>
    public virtual Transform root
    {
        get
        {
            if (!(bool)_root)
                _root = transform.GetChild(0);
            return _root;
        }
    }

    public virtual bool CursorOverUI
    {
        get => _CursorOverUI;
        set => _CursorOverUI = value;
    }

    public virtual void LoadLanguage(Language_js lng)
    {
        // Loads the string table that LanguageManager_js.GetText reads from. Awake calls this
        // before translating any labels.
        LanguageManager_js.LoadLanguageFile(lng);
    }

    /// <summary>
    /// Polls the screen size once per frame for as long as this behaviour runs. It calls
    /// ResolutionChanged only when the width or height differs from the last value seen.
    /// </summary>
    public virtual IEnumerator ResolutionMonitor()
    {
        var scrW = Screen.width;
        var scrH = Screen.height;

        for (;;)
        {
            if (scrW != Screen.width || scrH != Screen.height)
            {
                scrW = Screen.width;
                scrH = Screen.height;
                ResolutionChanged();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns the HUD to a level-start state: no hover callbacks, fires off with delays 10 and 10
    /// and a maximum of 3, the info panel fading out, the UI panel hidden and every progress panel
    /// destroyed.
    /// </summary>
    public virtual void Reset()
    {
        BuildingsController.instance.mousein = null;
        BuildingsController.instance.mouseout = null;
        Fires = false;
        FiresFirstDelay = 10;
        FiresNextDelay = 10;
        FiresMax = 3;
        InfoPanelOut();
        HideUIPanel();
        foreach (var o in progressPanels)
            Destroy(o);
        progressPanels = new GameObject[0];
    }

    /// <summary>
    /// In the level scene a click is ignored while the tutorial has a UI button, and otherwise
    /// plays a click sound and hides the UI panel. A pending speech cloud advances on a background
    /// click whatever the scene.
    /// </summary>
    public virtual void ClickBackground()
    {
        if (SceneController.instance.currentScene == Scene.Level) {
            if ((bool)Tutorial.instance.UIButton)
                return;
            bgMusic.inst.playforce("mouse_click_sound");
            HideUIPanel();
        }
        if (ActiveCloud)
            ShowCloudNext();
    }

    /// <summary>
    /// Hovering empty background hides the InfoPanel component unless a building currently owns the
    /// UI.
    /// </summary>
    public virtual void InBackground()
    {
        if ((bool)BuildingsController.instance.OwnUI)
            return;
        var a = (InfoPanel)InfoPanel.GetComponent("InfoPanel");
        a.Hide();
    }

    public virtual void OutBackground()
    {
    }

    /// <summary>
    /// Lazily resolves the tk2d camera named cam_ui under the click manager and caches it.
    /// </summary>
    public virtual tk2dCamera camUI
    {
        get
        {
            if (!(bool)_camui)
                _camui =
                    (tk2dCamera)clickManager.instance.transform.FindChild("cam_ui").gameObject.GetComponent(typeof(tk2dCamera));
            return _camui;
        }
    }

    /// <summary>
    /// Rebuilds the highlight render textures, because they are created at the current screen size.
    /// </summary>
    public virtual void ResolutionChanged()
    {
        camUI.forceResolutionInEditor = false;
        mouseOverFX();
    }

    public virtual void ShowInfoCollectables(int index)
    {
        windowInfoMorph.instance.ShowCollectables();
    }

    public virtual void ShowInfoMorph(int index)
    {
        windowInfoMorph.instance.Show(index);
    }

    /// <summary>
    /// Shows a unit icon, an item icon or both over the active building until that building changes
    /// or an info update is requested. With no item, a worker unit and fewer than two workers it
    /// only hides the icon group. In every other case at least one icon is chosen, so icons[0]
    /// exists below.
    /// </summary>
    public virtual IEnumerator ShowItemIcon(string item, UnitType unit, int unitCount)
    {
        if (item == string.Empty && unit == UnitType.worker && unitCount < 2)
        {
            _itemIcon.gameObject.active = false;
            yield break;
        }
        // Inventory turns the item key into an id and a stack count. The id picks the sprite and
        // the count drives the badge.
        var ip = Inventory.instance.GetItemParam(item);
        var count = ip.count;
        item = ip.id;
        Transform t = null;
        // Deactivates every child first, so only the icons chosen below become visible.
        foreach (Transform xx in (IEnumerable)_itemIcon)
        {
            t = xx;
            t.gameObject.active = false;
        }
        var b = GameController.instance.activeBuilding;
        _itemIcon.position = b.PosBuilding + (Vector2)b.Bounds.center;
        _itemIcon.localPosition = new Vector3(_itemIcon.localPosition.x, _itemIcon.localPosition.y, 0);
        _itemIcon.gameObject.active = true;
        var icons = new Transform[0];
        Text txt = null;
        if (unit != UnitType.worker || unitCount > 0)
        {
            // The unit icon is added first, so when both icons show it sits at x = 30 and the item
            // icon at x = -30.
            icons = (Transform[])RuntimeServices.AddArrays(typeof(Transform), icons,
                new Transform[1] { _itemIcon.FindChild("Icon_" + unit.ToString()) });
            if (unit == UnitType.worker)
            {
                txt = (Text)icons[icons.Length - 1].FindChild("count/txt").gameObject.GetComponent(typeof(Text));
                // The worker count badge appears only for two or more workers. For example, 3
                // workers shows "3" and 1 worker shows no badge.
                txt.transform.parent.gameObject.active = unitCount > 1;
                if (unitCount > 1) txt.text = unitCount.ToString();
            }
        }
        if (item != string.Empty)
        {
            icons = (Transform[])RuntimeServices.AddArrays(typeof(Transform), icons, new Transform[1] { _itemIcon.FindChild("Icon") });
            var spr = (Image)_itemIcon.FindChild("Icon/img").gameObject.GetComponent(typeof(Image));
            spr.sprite = (Sprite)UnityEngine.Resources.Load("Art/Inventory/" + item, typeof(Sprite));
            txt = (Text)_itemIcon.FindChild("Icon/count/txt").gameObject.GetComponent(typeof(Text));
            txt.transform.parent.gameObject.active = count > 1;
            if (count > 1) txt.text = count.ToString();
            spr.SetNativeSize();
            if ((bool)spr.sprite)
            {
                // Scales the sprite so its longer side becomes 51 units. A 102x68 sprite gets
                // scale 0.5 and shows as 51x34.
                var scale = 51f / Mathf.Max(spr.sprite.rect.width, spr.sprite.rect.height);
                spr.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
        IEnumerator v = icons.GetEnumerator();

        while (v.MoveNext())
        {
            t = (Transform)v.Current;
            t.gameObject.active = true;
        }
        if (icons.Length == 2)
        {
            icons[0].localPosition = new Vector3(30, icons[0].localPosition.y, icons[0].localPosition.z);
            icons[1].localPosition = new Vector3(-30, icons[1].localPosition.y, icons[1].localPosition.z);
        }
        else
            icons[0].localPosition = new Vector3(0, icons[0].localPosition.y, icons[0].localPosition.z);
        // Keeps the group on screen horizontally, with half of 60 units per icon as its
        // half-width, using integer division. On a 1366-wide screen with two icons at x = -700,
        // dif_l = 683 - 700 - 60 = -77, so the group moves 77 units right.
        float dif_l = Screen.width / 2 + _itemIcon.position.x - 60 * icons.Length / 2;
        if (!(dif_l >= 0))
            _itemIcon.position = new Vector3(_itemIcon.position.x - dif_l, _itemIcon.position.y, _itemIcon.position.z);
        float dif_r = Screen.width / 2 - _itemIcon.position.x - 60 * icons.Length / 2;
        if (!(dif_r >= 0))
            _itemIcon.position = new Vector3(_itemIcon.position.x + dif_r, _itemIcon.position.y, _itemIcon.position.z);
        // If the lower edge would fall below -300, the group's y is set to -300.
        float dif_d = _itemIcon.position.y - ((RectTransform)_itemIcon.GetComponent(typeof(RectTransform))).sizeDelta.y / 2;
        if (!(dif_d >= -300))
            _itemIcon.position = new Vector3(_itemIcon.position.x, -300, _itemIcon.position.z);
        while (GameController.instance.activeBuilding == b && !_updateInfo) yield return null;
        // The loop above ends when the active building changes or UpdateInfo raises _updateInfo,
        // and the icon group is then hidden.
        _itemIcon.gameObject.active = false;
    }

    /// <summary>
    /// Tears down and rebuilds two screen-sized highlight layers. Each has an ARGB32 render texture
    /// with point filtering that a highlight camera draws into, and a fullscreen mesh under /Level
    /// that shows it. Call it whenever the screen size changes, because the textures and meshes
    /// match the size at call time.
    /// </summary>
    public virtual void mouseOverFX()
    {
        if ((bool)ObjectHL) Destroy(ObjectHL);
        if ((bool)HLTexture) Destroy(HLTexture);
        if ((bool)ObjectHLLevel1) Destroy(ObjectHLLevel1);
        if ((bool)HLTextureLevel1) Destroy(HLTextureLevel1);
        var scW = (float)1366 / Screen.width;
        var scH = (float)768 / Screen.height;
        HLTexture = new RenderTexture(Screen.width * 1, Screen.height * 1, 24, RenderTextureFormat.ARGB32);
        HLTexture.anisoLevel = 0;
        HLTexture.filterMode = FilterMode.Point;
        HLTextureLevel1 = new RenderTexture(Screen.width * 1, Screen.height * 1, 24, RenderTextureFormat.ARGB32);
        HLTextureLevel1.anisoLevel = 0;
        HLTextureLevel1.filterMode = FilterMode.Point;
        var camHL = GameObject.Find("/2D/cam_hl").camera;
        camHL.targetTexture = HLTexture;
        var camHLLevel1 = GameObject.Find("/2D/cam_hlLevel1").camera;
        camHLLevel1.targetTexture = HLTextureLevel1;
        var ob = new GameObject("buildingHL");
        Radical.SetParent(ob.transform, GameObject.Find("/Level"));
        // z = -4999 places the overlay quad in front of the level content.
        ob.transform.localPosition = new Vector3(0, 0, -4999);
        // Scale 768 / Screen.height maps the pixel-sized mesh onto the 768-high reference layout.
        // At 1080 pixels high the factor is about 0.711.
        ob.transform.localScale = new Vector3(scH, scH, 1);
        ob.AddComponent(typeof(MeshFilter));
        ob.AddComponent(typeof(MeshRenderer));
        axiTools.CreateMesh(ob, Screen.width * 1, Screen.height * 1, 0, 0);
        Material m = null;
        // In the editor the overlay uses a red outline shader. In play it is drawn additively over
        // the scene.
        if (EditorController.instance.Active) {
            m = new Material(Shader.Find("Sprites/Outline"));
            m.SetFloat("_Outline", 1);
            m.SetColor("_OutlineColor", Color.red);
        } else m = new Material(Shader.Find("tk2d/AdditiveVertexColor"));
        m.mainTexture = HLTexture;
        ob.renderer.material = m;
        ObjectHL = ob;
        ob = new GameObject("buildingHLLevel1");
        Radical.SetParent(ob.transform, GameObject.Find("/Level"));
        ob.transform.localPosition = new Vector3(0, 0, -4999);
        ob.transform.localScale = new Vector3(scH, scH, 1);
        ob.AddComponent(typeof(MeshFilter));
        ob.AddComponent(typeof(MeshRenderer));
        axiTools.CreateMesh(ob, Screen.width * 1, Screen.height * 1, 0, 0);
        m = new Material(Shader.Find("Single_Sided/Flat_Texture_noZ_color_tint_transparent"));
        m.mainTexture = HLTextureLevel1;
        ob.renderer.material = m;
        ObjectHLLevel1 = ob;
        // The main overlay starts fully opaque and the level-1 overlay fully transparent.
        axiTools.SetColor(ObjectHL, (Color32)new Color(1, 1, 1, 1));
        axiTools.SetColor(ObjectHLLevel1, (Color32)new Color(1, 1, 1, 0));
    }

    /// <summary>
    /// In the editor, moves the object and all its children to the layer named HL and makes the
    /// main overlay opaque. Outside the editor BuildingsController does the highlighting.
    /// </summary>
    public virtual void HighLightOn(GameObject b)
    {
        if (EditorController.instance.Active) {
            axiTools.SetLayerRecursively(b.gameObject, LayerMask.NameToLayer("HL"));
            axiTools.SetColor(ObjectHL, (Color32)new Color(1, 1, 1, 1));
        } else BuildingsController.instance.HighlightObject2(b, true);
    }

    /// <summary>
    /// Reverses HighLightOn: the object returns to the Default layer and the overlay alpha goes to
    /// zero in the editor, or BuildingsController removes the highlight otherwise.
    /// </summary>
    public virtual void HighLightOff(GameObject b)
    {
        if (EditorController.instance.Active) {
            axiTools.SetLayerRecursively(b.gameObject, LayerMask.NameToLayer("Default"));
            axiTools.SetColor(ObjectHL, (Color32)new Color(1, 1, 1, 0));
        } else BuildingsController.instance.HighlightObject2(b, false);
    }

    public virtual void UpdateWorkerInformation(int workersFree, int workersAll)
    {
        // Shows the counts as free/all, for example "2/5".
        workersIndicator.text = string.Format("{0}/{1}", workersFree, workersAll);
    }

    public virtual UIPanel uiPanel
    {
        get => _uiPanel;
        set => _uiPanel = value;
    }

    /// <summary>
    /// Assigning null, a destroyed transform or the default panel all resolve to root's UIPanel
    /// child. The getter therefore gives the default panel after any reset.
    /// </summary>
    public virtual Transform UIPanelT
    {
        get => _UIPanelT;
        set
        {
            var defaultPanel = root.FindChild("UIPanel");
            if ((bool)value && value != defaultPanel)
                _UIPanelT = value;
            else
                _UIPanelT = defaultPanel;
        }
    }

    public virtual bool IsShowUIPanel()
    {
        return UIPanelT.gameObject.activeSelf;
    }

    /// <summary>
    /// Order matters here. The current panel hides its own UI first, then the "no more items" cloud
    /// plays cloud_out only if it is still in cloud_in. The active panel is then deactivated before
    /// UIPanelT goes back to the default, and finally the building's UI is closed.
    /// </summary>
    public virtual void HideUIPanel()
    {
        if ((bool)uiPanel)
            uiPanel.HideUI();
        if (((Animator)_infoNoMoreItems.gameObject.GetComponent(typeof(Animator))).GetCurrentAnimatorStateInfo(0).IsName("cloud_in"))
            ((Animator)_infoNoMoreItems.gameObject.GetComponent(typeof(Animator))).Play("cloud_out");
        UIPanelT.gameObject.SetActive(false);
        UIPanelT = null;
        BuildingsController.instance.CloseBuildingUI();
    }

    /// <summary>
    /// Lazily finds and caches root's InfoPanel child.
    /// </summary>
    public virtual Transform InfoPanel
    {
        get
        {
            if (!(bool)_infoPanel)
                _infoPanel = root.FindChild("InfoPanel");
            return _infoPanel;
        }
    }

    public virtual bool InfoPanelAfterClick
    {
        get => _infoPanelAfterClick;
        set => _infoPanelAfterClick = value;
    }

    /// <summary>
    /// Ignored while the panel was opened by a click. Otherwise, while the panel is active, it sets
    /// _updateInfo, which ends the waiting loops in ShowInfoAnim, ShowItemIcon and ShowInfoForUI so
    /// the panel can be refilled.
    /// </summary>
    public virtual void UpdateInfo()
    {
        if (InfoPanelAfterClick)
            return;
        if (InfoPanel_active)
            _updateInfo = true;
    }

    /// <summary>
    /// _showInfo stops a second ShowInfoAnim from starting while one is running. The pending update
    /// flag is consumed here and passed on, so a refill skips the fade-in.
    /// </summary>
    public virtual void ShowInfo()
    {
        print("!");
        if (_showInfo)
            return;
        var update = _updateInfo;
        _updateInfo = false;
        StartCoroutine_Auto(ShowInfoAnim(GameController.instance.activeBuilding, update));
    }

    /// <summary>
    /// Fills the info panel from b.GetInfo(), which gives the header at index 0 and the description
    /// at index 1. It stops when the header is empty, keeps the panel up while b.ShowUI holds and
    /// no update is pending, and then fades it out.
    /// </summary>
    public virtual IEnumerator ShowInfoForUI(BuildingComponent b)
    {
        if (!_showInfo)
            InfoPanelIn();
        string[] buildingInfo = b.GetInfo();
        if (buildingInfo[0] == string.Empty)
            yield break;
        TextMeshPro text = null;
        if (!string.IsNullOrEmpty(buildingInfo[0]))
        {
            text = (TextMeshPro)InfoPanel.FindChild("Header").gameObject.GetComponent(typeof(TextMeshPro));
            text.text = buildingInfo[0];
        }
        var HeaderX = text.bounds.extents.x;
        var HeaderY = text.bounds.extents.y;
        TextMeshProUGUI descText = null;
        descText = (TextMeshProUGUI)InfoPanel.FindChild("Desc").gameObject.GetComponent(typeof(TextMeshProUGUI));
        descText.text = buildingInfo[1];
        StartCoroutine_Auto(SetInfoPanelSize());
        while (b.ShowUI && !_updateInfo) yield return null;
        HideInfoForUI(b);
    }

    public virtual void HideInfoForUI(BuildingComponent b)
    {
        InfoPanelOut();
    }

    public virtual void UpdateInfo(BuildingComponent building)
    {
        SetupInfoPanel(building);
    }

    public virtual void UpdateInfo(string txt)
    {
        SetupInfoPanel(txt);
    }

    public virtual void InfoPanelIn()
    {
        // Starts a fade-in request. If a fade is already running, it only changes that fade's
        // direction (see UpdateInfoPanelAnim).
        StartCoroutine_Auto(UpdateInfoPanelAnim(true));
    }

    public virtual void InfoPanelOut()
    {
        // Starts a fade-out request, with the same single-fade rule as InfoPanelIn.
        StartCoroutine_Auto(UpdateInfoPanelAnim(false));
    }

    /// <summary>
    /// Makes every image and TextMeshPro text in the panel transparent at once. Setting wait also
    /// makes a running UpdateInfoPanelAnim loop stop on its next frame.
    /// </summary>
    public virtual void CloseInfoPanel()
    {
        Component[] images = InfoPanel.gameObject.GetComponentsInChildren(typeof(Image), true);
        Component[] texts = InfoPanel.gameObject.GetComponentsInChildren(typeof(TextMeshPro), true);
        Component[] textUGUIs = InfoPanel.gameObject.GetComponentsInChildren(typeof(TextMeshProUGUI), true);
        foreach (Image img in images) {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        }
        foreach (TextMeshPro tm in texts) {
            tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, 0);
        }
        foreach (TextMeshProUGUI tmu in textUGUIs) {
            tmu.color = new Color(tmu.color.r, tmu.color.g, tmu.color.b, 0);
        }

        IPAnimType = InfoPanelAnimType.wait;
    }

    /// <summary>
    /// Fades every image and text in the info panel by writing the clamped timer into their alpha.
    /// Only one fade runs at a time. A later call just records its direction in IPAnimType and
    /// returns, and the running loop follows that value. A call also returns early when the
    /// building recorded by an earlier call is still set and differs from the active one.
    /// </summary>
    public virtual IEnumerator UpdateInfoPanelAnim(bool show)
    {
        var IPAnimType_old = IPAnimType;
        var IPBuilding_old = IPBuilding;
        IPAnimType = show ? InfoPanelAnimType.show : InfoPanelAnimType.hide;
        IPBuilding = GameController.instance.activeBuilding;
        if (IPAnimType_old != InfoPanelAnimType.wait || (IPBuilding_old && IPBuilding_old != IPBuilding))
            yield break;
        var building = GameController.instance.activeBuilding;
        var tmpAnimType = IPAnimType;
        nn++;
        InfoPanel_active = true;
        Component[] images = InfoPanel.gameObject.GetComponentsInChildren(typeof(Image), true);
        Component[] texts = InfoPanel.gameObject.GetComponentsInChildren(typeof(TextMeshPro), true);
        Component[] textUGUIs = InfoPanel.gameObject.GetComponentsInChildren(typeof(TextMeshProUGUI), true);
        var delay = 0.75f;
        // tmr doubles as alpha. A show starts at -0.75, so the panel stays invisible during a
        // delay. A hide starts at 1.
        var tmr = IPAnimType != InfoPanelAnimType.show ? 1f : -delay;
        while ((IPAnimType == InfoPanelAnimType.show && tmr < 1) || (IPAnimType == InfoPanelAnimType.hide && tmr > 0))
        {
            // The show delay restarts when the direction flips back to show, when the mouse moves
            // before the panel becomes visible, or when another non-null building becomes active.
            if (tmpAnimType != IPAnimType && IPAnimType == InfoPanelAnimType.show)
                tmr = -delay;
            else if (clickManager.instance.Moved && !(tmr >= 0))
                tmr = -delay;
            else if (building != GameController.instance.activeBuilding && (bool)GameController.instance.activeBuilding)
            {
                building = GameController.instance.activeBuilding;
                tmr = -delay;
            }
            tmpAnimType = IPAnimType;
            // Below zero the timer moves 2 per second, so the 0.75 delay lasts 0.375 s. From zero
            // up it moves 10 per second, so a full fade takes 0.1 s. A hide uses the negative
            // sign.
            tmr += Time.deltaTime * (tmr >= 0 ? 10 : 2) * (IPAnimType != InfoPanelAnimType.show ? -1 : 1);
            // While the game is paused, or after CloseInfoPanel, the fade collapses to alpha 0 and
            // the loop ends because neither show nor hide holds.
            if (GameController.instance.gamePaused || IPAnimType == InfoPanelAnimType.wait)
            {
                IPAnimType = InfoPanelAnimType.wait;
                tmr = 0;
            }
            int imageIndex = 0;
            for (int imageCount = images.Length; imageIndex < imageCount; imageIndex++)
            {
                var img = (Image)images[imageIndex];
                float alpha = Mathf.Clamp01(tmr);
                Color col = img.color;
                col.a = alpha;
                img.color = col;
            }
            int textIndex = 0;
            for (int textCount = texts.Length; textIndex < textCount; textIndex++)
            {
                var tm = (TextMeshPro)texts[textIndex];
                float alpha = Mathf.Clamp01(tmr);
                Color col = tm.color;
                col.a = alpha;
                tm.color = col;
            }
            int uguiIndex = 0;

            for (int uguiCount = textUGUIs.Length; uguiIndex < uguiCount; uguiIndex++)
            {
                TextMeshProUGUI tmu = (TextMeshProUGUI)textUGUIs[uguiIndex];
                float alpha = Mathf.Clamp01(tmr);
                Color col = tmu.color;
                col.a = alpha;
                tmu.color = col;
            }
            yield return null;
        }
        // Only a completed hide marks the panel inactive, and the fade state is then cleared for
        // the next request.
        if (IPAnimType == InfoPanelAnimType.hide)
            InfoPanel_active = false;
        IPAnimType = InfoPanelAnimType.wait;
        IPBuilding = null;
    }

    /// <summary>
    /// Fills the panel for the building, places it at building.InfoPos, clamps it horizontally and
    /// holds it until the active building changes or an update is requested. It then restarts
    /// ShowInfo, so the panel follows the next active building or is refilled in place.
    /// </summary>
    public virtual IEnumerator ShowInfoAnim(BuildingComponent building, bool update)
    {
        if (!SetupInfoPanel(building, update))
            yield break;
        _showInfo = true;
        InfoPanel.position = building.InfoPos;
        InfoPanel.localPosition =
            new Vector3(InfoPanel.localPosition.x, InfoPanel.localPosition.y, 0);
        // Horizontal clamp using the panel's current width. On a 1366-wide screen with width 300
        // and x = -600, dif_l = 683 - 600 - 150 = -67, so x becomes -533.
        float dif_l = Screen.width / 2 + InfoPanel.position.x - ((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta.x / 2;
        if (!(dif_l >= 0))
            InfoPanel.position =
                new Vector3(InfoPanel.position.x - dif_l, InfoPanel.position.y, InfoPanel.position.z);
        float dif_r = Screen.width / 2 - InfoPanel.position.x - ((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta.x / 2;
        if (!(dif_r >= 0))
            InfoPanel.position =
                new Vector3(InfoPanel.position.x + dif_r, InfoPanel.position.y, InfoPanel.position.z);
        while (GameController.instance.activeBuilding == building && !_updateInfo) yield return null;
        // An update refills in place and does not fade out. A plain building change fades out
        // before the next ShowInfo.
        if (!_updateInfo) InfoPanelOut();
        _showInfo = false;
        InfoPanelAfterClick = false;
        if ((bool)GameController.instance.activeBuilding || _updateInfo)
            ShowInfo();
    }

    /// <summary>
    /// Shows only a translated header, with the progress bar hidden and the description empty. It
    /// returns false in every case.
    /// </summary>
    public virtual bool SetupInfoPanel(string txt)
    {
        Slider progress = (Slider)InfoPanel.FindChild("Progress").gameObject.GetComponent(typeof(Slider));
        progress.gameObject.active = false;
        TextMeshPro text = (TextMeshPro)InfoPanel.FindChild("Header").gameObject.GetComponent(typeof(TextMeshPro));
        text.text = LanguageManager_js.GetText(txt);
        float HeaderX = text.bounds.extents.x;
        float HeaderY = text.bounds.extents.y;
        TextMeshProUGUI descText = (TextMeshProUGUI)InfoPanel.FindChild("Desc").gameObject.GetComponent(typeof(TextMeshProUGUI));
        descText.text = string.Empty;
        StartCoroutine_Auto(SetInfoPanelSize());
        return false;
    }

    /// <summary>
    /// Resizes the panel around its contents after a one-frame wait, so texts set earlier in the
    /// same frame are measured. The header gets 60 units of width padding and 40 of height. A
    /// visible, non-empty description replaces the height with its own plus 70 and widens to its
    /// width plus 60. A visible progress bar adds 25 to the height. Example: header 200x30 and
    /// description 320x80 give 380x150, or 380x175 with the bar.
    /// </summary>
    public virtual IEnumerator SetInfoPanelSize()
    {
        yield return null;
        var size = new Vector2();
        TextMeshPro t1 = (TextMeshPro)InfoPanel.FindChild("Header").gameObject.GetComponent(typeof(TextMeshPro));
        size = new Vector2(t1.preferredWidth, t1.preferredHeight);
        var infoX = size.x + 60;
        var infoY = size.y + 40;
        TextMeshProUGUI t2 = (TextMeshProUGUI)InfoPanel.FindChild("Desc").gameObject.GetComponent(typeof(TextMeshProUGUI));
        if (t2.gameObject.active && t2.text != string.Empty)
        {
            infoX = Mathf.Max(infoX, t2.preferredWidth + 60);
            infoY = t2.preferredHeight + 70;
        }
        RectTransform t3 = (RectTransform)InfoPanel.FindChild("Progress").gameObject.GetComponent(typeof(RectTransform));
        if (t3.gameObject.active)
        {
            infoX = Mathf.Max(infoX, (t3.sizeDelta.x * 1) + 60);
            infoY += 25;
        }
        ((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta =
                new Vector2(infoX, ((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta.y);
        ((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta =
                new Vector2(((RectTransform)InfoPanel.GetComponent(typeof(RectTransform))).sizeDelta.x, infoY);
    }

    /// <summary>
    /// Fills the panel with the normal fade-in and returns false whatever the setup reported.
    /// </summary>
    public virtual bool SetupInfoPanel(BuildingComponent building)
    {
        SetupInfoPanel(building, false);
        return false;
    }

    /// <summary>
    /// Returns false for a missing building or an empty header, and true after filling the panel.
    /// ShowInfoAnim goes on only when it gets true. With update set, no fade-in is requested, which
    /// keeps the panel steady while it is refilled.
    /// </summary>
    public virtual bool SetupInfoPanel(BuildingComponent building, bool update)
    {
        if (!(bool)building)
            return false;
        if (!update)
            InfoPanelIn();
        string[] buildingInfo = null;
        clickable cl = clickManager.instance.MouseIn;
        // Buildings with a buildingPlace show the short info unless the cursor is on a UI panel
        // button. All other buildings always show the full info.
        if ((bool)building.buildingPlace)
        {
            if (!MouseAtUIPanelButton)
                buildingInfo = building.GetInfoShort();
            else
                buildingInfo = building.GetInfo();
        }
        else buildingInfo = building.GetInfo();
        if (buildingInfo[0] == string.Empty)
            return false;
        TextMeshPro text = null;
        if (!string.IsNullOrEmpty(buildingInfo[0]))
        {
            text = (TextMeshPro)InfoPanel.FindChild("Header").gameObject.GetComponent(typeof(TextMeshPro));
            text.text = buildingInfo[0];
        }
        var HeaderX = text.bounds.extents.x;
        var HeaderY = text.bounds.extents.y;
        var lines = 2;
        TextMeshProUGUI descText = null;
        descText = (TextMeshProUGUI)InfoPanel.FindChild("Desc").gameObject.GetComponent(typeof(TextMeshProUGUI));
        descText.text = buildingInfo[1];
        if (buildingInfo[1] == string.Empty)
            lines--;
        var DescX = descText.bounds.extents.x;
        Slider progress = (Slider)InfoPanel.FindChild("Progress").gameObject.GetComponent(typeof(Slider));
        // The progress bar is shown only when the building has an InfoProgressHook delegate. The
        // hook gets the slider to fill only while the building's GameObject is active.
        progress.gameObject.active = (object)building.InfoProgressHook != (object)null;
        if ((object)building.InfoProgressHook != (object)null && building.gameObject.activeSelf)
        {
            building.InfoProgressHook(progress);
            lines++;
        }
        StartCoroutine_Auto(SetInfoPanelSize());
        return true;
    }

    /// <summary>
    /// Replaces only the description and keeps the current header. It sets InfoPanelAfterClick so
    /// that hover updates leave this text alone until ShowInfoAnim closes the panel.
    /// </summary>
    public virtual bool SetupInfoPanelDesk(string txt)
    {
        TextMeshPro text = (TextMeshPro)InfoPanel.FindChild("Header").gameObject.GetComponent(typeof(TextMeshPro));
        var HeaderX = text.bounds.extents.x;
        var lines = 2;
        TextMeshProUGUI descText = (TextMeshProUGUI)InfoPanel.FindChild("Desc").gameObject.GetComponent(typeof(TextMeshProUGUI));
        descText.text = txt;
        var DescX = descText.bounds.extents.x;
        StartCoroutine_Auto(SetInfoPanelSize());
        InfoPanelAfterClick = true;
        return false;
    }

    [Serializable]
    public enum InfoPanelAnimType
    {
        /// <summary>
        /// No fade is running. UpdateInfoPanelAnim starts a new one only from this state.
        /// </summary>
        wait,
        show,
        hide
    }

    /// <summary>
    /// Creates a progress bar next to the building and registers it in progressPanels so Reset can
    /// destroy it. The fill follows u.WorkProgress every frame until it reaches 1. The bar then
    /// shrinks out, and the callback removes it from the list and destroys it.
    /// </summary>
    public virtual IEnumerator ShowProgress(BuildingComponent b, Unit u)
    {
        var progressPanel = (GameObject)Instantiate((UnityEngine.Object)global::Res.instance.prefabProgressPanel);
        progressPanels = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), progressPanels, new GameObject[1] { progressPanel });
        progressPanel.name = "progress";
        progressPanel.transform.SetParent(b.transform.parent);
        progressPanel.transform.position = b.ProgressPos;
        // z = -100 keeps the bar in front of the building in its parent's space.
        progressPanel.transform.localPosition =
            new Vector3(progressPanel.transform.localPosition.x, progressPanel.transform.localPosition.y, -100);
        StartCoroutine_Auto(IconIn(progressPanel.transform));
        var img = (Image)progressPanel.transform.FindChild("fill").gameObject.GetComponent(typeof(Image));
        while (u.WorkProgress < 1)
        {
            img.fillAmount = u.WorkProgress;
            yield return null;
        }
        StartCoroutine_Auto(IconOut(progressPanel.transform, () => {
                                                   var panels = (UnityScript.Lang.Array)(System.Array)progressPanels;
                                                   panels.Remove(progressPanel);
                                                   progressPanels = (GameObject[])panels.ToBuiltin(typeof(GameObject));
                                                   Destroy(progressPanel);
                                               }));
    }

    /// <summary>
    /// Builds a token string from nonzero amounts in the fixed resource order, for example
    /// [3,0,5,0,0,0] gives "3!tree, 5!stone". ReplaceImageInText can then turn the tokens into
    /// sprites. Index j also indexes the six-entry token list.
    /// </summary>
    public virtual string ResourcesToString(int[] a)
    {
        var s = string.Empty;
        var l = new[]
        {
            "!tree",
            "!food",
            "!stone",
            "!water",
            "!gold",
            "!smile"
        };
        for (var j = 0; j < a.Length; j++) 
            if (a[j] != 0)
                s = s + ((s != string.Empty ? ", " : string.Empty) + a[j] + l[j]);
        return s;
    }

    /// <summary>
    /// Replaces each "!name" token with a TextMeshPro inline sprite tag of the form
    /// &lt;sprite=N&gt;.
    /// </summary>
    public virtual string ReplaceImageInText(string s)
    {
        var result = s;
        var pattern = "<sprite={0}>";
        // Runs before "!water" is replaced. Otherwise "!water" would match the start of
        // "!water_device" and leave "_device" behind.
        result = result.Replace("!water_device", string.Format(pattern, "22"));
        result = result.Replace("!tree", string.Format(pattern, "0"));
        result = result.Replace("!food", string.Format(pattern, "1"));
        result = result.Replace("!stone", string.Format(pattern, "2"));
        result = result.Replace("!water", string.Format(pattern, "3"));
        result = result.Replace("!gold", string.Format(pattern, "4"));
        result = result.Replace("!smile", string.Format(pattern, "5"));
        result = result.Replace("!worker", string.Format(pattern, "6"));
        result = result.Replace("!papers", string.Format(pattern, "7"));
        result = result.Replace("!soldier", string.Format(pattern, "8"));
        result = result.Replace("!camel", string.Format(pattern, "9"));
        result = result.Replace("!docbox", string.Format(pattern, "10"));
        result = result.Replace("!key", string.Format(pattern, "11"));
        result = result.Replace("!major_things", string.Format(pattern, "12"));
        result = result.Replace("!map", string.Format(pattern, "13"));
        result = result.Replace("!medicine", string.Format(pattern, "14"));
        result = result.Replace("!pony", string.Format(pattern, "15"));
        result = result.Replace("!rare_item1", string.Format(pattern, "16"));
        result = result.Replace("!rare_item2", string.Format(pattern, "17"));
        result = result.Replace("!rare_item3", string.Format(pattern, "18"));
        result = result.Replace("!rope", string.Format(pattern, "19"));
        result = result.Replace("!snow", string.Format(pattern, "20"));
        result = result.Replace("!tent", string.Format(pattern, "21"));
        result = result.Replace("!wrench", string.Format(pattern, "23"));
        result = result.Replace("!cloak", string.Format(pattern, "24"));
        result = result.Replace("!lamp", string.Format(pattern, "25"));
        return result;
    }

    /// <summary>
    /// The getter returns a fresh six-entry copy, so changing the result does nothing until it is
    /// assigned back. The setter does nothing when RuntimeServices.op_Equality reports the arrays
    /// equal. Otherwise it keeps the given array itself and redraws the upper panel.
    /// </summary>
    public virtual int[] Resources
    {
        get => new[]{ _resources[0], _resources[1], _resources[2], _resources[3], _resources[4], _resources[5] };
        set
        {
            if (RuntimeServices.op_Equality((System.Array)_resources, (System.Array)value))
                return;
            _resources = value;
            DrawResources(_resources);
        }
    }

    public virtual int[] ResourcesLimit
    {
        get =>
            new[]
            {
                _resources_limit[0],
                _resources_limit[1],
                _resources_limit[2],
                _resources_limit[3],
                _resources_limit[4],
                _resources_limit[5]
            };
        // A positive limit pulls any higher level down to it through the ResourcesLevel setter,
        // while zero limits are ignored. With limits [10,0,...] and levels [15,7,...] the levels
        // become [10,7,...].
        set
        {
            if (RuntimeServices.op_Equality((System.Array)_resources_limit, (System.Array)value))
                return;
            _resources_limit = value;
            var res = new[]
            {
                _resources_level[0],
                _resources_level[1],
                _resources_level[2],
                _resources_level[3],
                _resources_level[4],
                _resources_level[5]
            };
            var modified = false;
            for (var j = 0; j < 6; j++) 
                if (_resources_limit[j] > 0 && _resources_limit[j] < res[j])
                {
                    res[j] = _resources_limit[j];
                    modified = true;
                }
            if (modified)
                ResourcesLevel = res;
        }
    }

    public virtual int[] ResourcesLevel
    {
        get => new[]{
            _resources_level[0],
            _resources_level[1],
            _resources_level[2],
            _resources_level[3],
            _resources_level[4],
            _resources_level[5]};
        // A four-entry array is padded with two zeros. Each entry is clamped to its limit when
        // that limit is nonzero. Limit 20 with value 25 stores 20, and limit 0 with value 25
        // stores 25. Values are copied into the existing array, so callers keep no reference to
        // it.
        set
        {
            if (value.Length == 4)
                value = (int[])RuntimeServices.AddArrays(typeof(int), value, new int[2]);
            if (RuntimeServices.op_Equality((System.Array)_resources_level, (System.Array)value))
                return;
            _resources_level[0] = _resources_limit[0] != 0 ? value[0] <= _resources_limit[0] ? value[0] : _resources_limit[0] : value[0];
            _resources_level[1] = _resources_limit[1] != 0 ? value[1] <= _resources_limit[1] ? value[1] : _resources_limit[1] : value[1];
            _resources_level[2] = _resources_limit[2] != 0 ? value[2] <= _resources_limit[2] ? value[2] : _resources_limit[2] : value[2];
            _resources_level[3] = _resources_limit[3] != 0 ? value[3] <= _resources_limit[3] ? value[3] : _resources_limit[3] : value[3];
            _resources_level[4] = _resources_limit[4] != 0 ? value[4] <= _resources_limit[4] ? value[4] : _resources_limit[4] : value[4];
            _resources_level[5] = _resources_limit[5] != 0 ? value[5] <= _resources_limit[5] ? value[5] : _resources_limit[5] : value[5];
        }
    }

    /// <summary>
    /// Writes each amount as plain text. Entries 0 to 4 go to r1 to r5 and entry 5 to the happines
    /// label.
    /// </summary>
    public virtual void DrawResources(int[] a)
    {
        int[] res = a;
        ((Text)root.FindChild("upperPanel/panel/r1/t").gameObject.GetComponent(typeof(Text))).text =
            a[0].ToString();
        ((Text)root.FindChild("upperPanel/panel/r2/t").gameObject.GetComponent(typeof(Text))).text =
            a[1].ToString();
        ((Text)root.FindChild("upperPanel/panel/r3/t").gameObject.GetComponent(typeof(Text))).text =
            a[2].ToString();
        ((Text)root.FindChild("upperPanel/panel/r4/t").gameObject.GetComponent(typeof(Text))).text =
            a[3].ToString();
        ((Text)root.FindChild("upperPanel/panel/r5/t").gameObject.GetComponent(typeof(Text))).text =
            a[4].ToString();
        ((Text)root.FindChild("upperPanel/panel/happines/t").gameObject.GetComponent(typeof(Text))).text =
            a[5].ToString();
    }

    /// <summary>
    /// Cheat mode with ScrollLock reports true for any cost. Otherwise a four-entry cost is padded
    /// to six, and every entry must be covered. Checking stops at the first shortfall, so having
    /// [5,2,...] against a cost of [3,3,...] fails at index 1.
    /// </summary>
    public virtual bool IsEnaughResources(int[] i)
    {
        bool f;
        if (GameModes.instance.CheaterOn && GameModes.instance.ScrollLock)
            f = true;
        else
        {
            if (i.Length == 4)
                i = (int[])RuntimeServices.AddArrays(typeof(int), i, new int[2]);
            var res = instance.Resources;
            f = res[0] >= i[0];
            if (f) 
                f = res[1] >= i[1];
            if (f) 
                f = res[2] >= i[2];
            if (f) 
                f = res[3] >= i[3];
            if (f) 
                f = res[4] >= i[4];
            if (f) 
                f = res[5] >= i[5];
        }
        return f;
    }

    /// <summary>
    /// Adds element by element, assigns through Resources so the panel redraws, and then reports
    /// the new totals to GameController as collectresources. Negative entries reduce the totals
    /// without any lower bound here.
    /// </summary>
    public virtual void AddResources(int[] a)
    {
        var res = Resources;
        for (var j = 0; j < 6; j++) 
            res[j] += a[j];
        Resources = res;
        GameController.instance.UpdateGameState(
            GameState.collectresources, (object[])new int[][] { Resources });
    }

    /// <summary>
    /// Same addition and redraw as AddResources, but no collectresources notification is sent.
    /// </summary>
    public virtual void ReAddResources(int[] a)
    {
        var res = Resources;
        for (var j = 0; j < 6; j++) 
            res[j] += a[j];
        Resources = res;
    }

    /// <summary>
    /// All or nothing. If any total would fall below zero, nothing is stored and no spendresources
    /// notification is sent. In cheat mode with ScrollLock this happens silently, and otherwise a
    /// debug message is logged. Having 5 and spending 7 gives -2, so the call returns.
    /// </summary>
    public virtual void DelResources(int[] a)
    {
        var res = Resources;
        var j = 0;
        for (; j < 6; j++) 
            res[j] -= a[j];
        j = 0;
        for (; j < 6; j++) 
            if (res[j] < 0) {
                if (GameModes.instance.CheaterOn && GameModes.instance.ScrollLock)
                    return;
                Debug.Log("Попытка отнять от ресурсов больше чем есть.");
                return;
            }
        Resources = res;
        GameController.instance.UpdateGameState(GameState.spendresources, (object[])new int[][] { Resources });
    }

    /// <summary>
    /// Draws a pulsing frame around the active building, coloured by how reachable it is. The
    /// notaccessable and buisy types end at once without changing anything, and unknown types keep
    /// the previous sprite.
    /// </summary>
    public virtual IEnumerator UpdateSelectBuilding()
    {
        var b = GameController.instance.activeBuilding;
        var rt = GameController.instance.reachableType;
        usb++;
        int _usb = usb;
        SpriteRenderer spr = (SpriteRenderer)buildingSelect.gameObject.GetComponent(typeof(SpriteRenderer));
        switch (rt)
        {
            case ReachableType.notaccessable:
            case ReachableType.buisy:
                yield break;
            case ReachableType.haverescantreach:
                spr.sprite = global::Res.instance.spritebuildingSelectY;
                break;
            case ReachableType.noplacereadygriffin:
            case ReachableType.noplacereadytillian:
            case ReachableType.noplacereadysoldier:
            case ReachableType.noplacereadydoctor:
            case ReachableType.nopath:
            case ReachableType.noresouces:
            case ReachableType.noitem:
            case ReachableType.notenoughunits:
            case ReachableType.notenoughunitsfear:
                spr.sprite = global::Res.instance.spritebuildingSelectR;
                break;
            case ReachableType.noworkers:
            case ReachableType.nogriffin:
            case ReachableType.noaerin:
            case ReachableType.notillian:
            case ReachableType.nomortessa:
            case ReachableType.notaxman:
                spr.sprite = global::Res.instance.spritebuildingSelectB;
                break;
            case ReachableType.reachable:
                spr.sprite = global::Res.instance.spritebuildingSelectG;
                break;
            default:

                break;
        }
        select_b = b;
        select_rt = rt;
        // Raising the flag and yielding a frame lets an earlier instance of this coroutine leave
        // its loop before this one clears the flag and takes over the frame.
        select_forcedbreak = true;
        yield return null;
        // If the building or the frame was destroyed during that frame, the frame is made
        // transparent and nothing else happens.
        if (!b || !buildingSelect) {
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, 0);
            yield break;
        }
        select_forcedbreak = false;
        buildingSelect.position = b.PosBuilding + (Vector2)b.Bounds.center;

        // The frame sits one unit behind the building in z.
        buildingSelect.position = new Vector3(buildingSelect.position.x, buildingSelect.position.y, b.transform.position.z + 1);
        // The sprite's base size is treated as 140x70, so a building whose bounds are 280 wide
        // gets scX = 2.
        var scX = b.Bounds.extents.x * 2 / 140;
        var scY = b.Bounds.extents.y * 2 / 70;
        buildingSelect.gameObject.active = true;
        var pulse = 0f;
        // Fades in at 5 alpha per second, about 0.2 s, with a ±0.02 scale pulse, for as long as
        // the building, its reachable type and the flag stay unchanged.
        while (b == GameController.instance.activeBuilding && rt == GameController.instance.reachableType &&
               !select_forcedbreak)
        {
            spr.color =
                new Color(spr.color.r, spr.color.g, spr.color.b,
                    Mathf.Clamp(spr.color.a + Time.deltaTime * 5, 0, 1));
            pulse = Mathf.Sin(Time.realtimeSinceStartup * 6) * 0.02f;
            buildingSelect.localScale = new Vector3(scX + pulse, scY + pulse, 1);
            yield return null;
        }
        var tmr = 0f;
        // When the same building stops being reachable, the frame grows by half its size while
        // fading out over 0.2 s. In every other case it fades out in place, still pulsing.
        if (b == GameController.instance.activeBuilding && rt != GameController.instance.reachableType && rt == ReachableType.reachable)
            while (!(tmr >= 1) && !select_forcedbreak)
            {
                tmr += Time.deltaTime * 5;
                spr.color =
                    new Color(spr.color.r, spr.color.g, spr.color.b, 1 - tmr);
                buildingSelect.localScale = new Vector3(scX + tmr * (scX * 0.5f), scY + tmr * (scY * 0.5f), 1);
                yield return null;
            }
        else
            while (!(tmr >= 1) && !select_forcedbreak)
            {
                tmr += Time.deltaTime * 5;
                spr.color =
                    new Color(spr.color.r, spr.color.g, spr.color.b, 1 - tmr);
                pulse = Mathf.Sin(Time.realtimeSinceStartup * 6) * 0.02f;
                buildingSelect.localScale = new Vector3(scX + pulse, scY + pulse, 1);
                yield return null;
            }
    }

    /// <summary>
    /// Places the "no more items" cloud at the building's cloud point and plays cloud_in.
    /// HideUIPanel later plays cloud_out if it is still showing.
    /// </summary>
    public virtual void ShowNoMoreItems(BuildingComponent b)
    {
        _infoNoMoreItems.position = b.CloudPos;
        _infoNoMoreItems.gameObject.SetActive(true);
        ((Animator)_infoNoMoreItems.gameObject.GetComponent(typeof(Animator))).Play("cloud_in");
    }

    /// <summary>
    /// The timer and both stars are visible only when Difficult is above zero. The star markers
    /// start switched on and the fill starts full.
    /// </summary>
    public virtual void SetupUITimer()
    {
        timer.gameObject.SetActive((instance.Difficult > 0));
        star1ob.gameObject.SetActive((instance.Difficult > 0));
        star2ob.gameObject.SetActive((instance.Difficult > 0));
        star1ob.GetChild(0).gameObject.SetActive(true);
        star2ob.GetChild(0).gameObject.SetActive(true);
        SetUITimer(0f);
    }

    /// <summary>
    /// f is the elapsed fraction, so the fill shows 1 - f. Each star's marker stays on while f is
    /// below its percentage threshold, and the loststar sound plays once when a marker goes from on
    /// to off. With Star1 = 60, f = 0.59 keeps it on and f = 0.61 turns it off.
    /// </summary>
    public virtual void SetUITimer(float f)
    {
        var b = true;
        if (instance.Difficult == 0)
            return;
        timer.fillAmount = 1f - f;
        var st1 = star1ob.GetChild(0).gameObject.activeSelf == b;
        var st2 = star2ob.GetChild(0).gameObject.activeSelf == b;
        star1ob.GetChild(0).gameObject.SetActive(f < TimerController.instance.Star1 / 100f);
        star2ob.GetChild(0).gameObject.SetActive(f < TimerController.instance.Star2 / 100f);
        if (st1 && !star1ob.GetChild(0).gameObject.activeSelf) bgMusic.inst.play("loststar");
        if (st2 && !star2ob.GetChild(0).gameObject.activeSelf) bgMusic.inst.play("loststar");
    }

    /// <summary>
    /// Maps a percentage onto y from 120 at 0 down to -120 at 100. For example, 25 gives y = 60.
    /// </summary>
    public virtual void SetUIStar1(int i)
    {
        star1ob.localPosition =
            new Vector3(star1ob.localPosition.x, 120 - (i / 100f) * 240, star1ob.localPosition.z);
    }

    /// <summary>
    /// Same mapping as SetUIStar1, for the second star.
    /// </summary>
    public virtual void SetUIStar2(int i)
    {
        star2ob.localPosition =
            new Vector3(star2ob.localPosition.x, 120 - (i / 100f) * 240, star2ob.localPosition.z);
    }

    /// <summary>
    /// Opens the in-game menu unless the level editor is active or the units' happy animation is
    /// playing.
    /// </summary>
    public virtual void menuInGame()
    {
        if ((object)typeof(EditorController) != null && (bool)EditorController.instance && EditorController.instance.Active)
            return;
        if (UnitsController.instance.AnimHappy)
            return;
        windowInGameMenu.instance.Show();
    }

    /// <summary>
    /// Each of these effect toggles looks the object up by its path under /Level on every get and
    /// set.
    /// </summary>
    public virtual bool SFXSun
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/sun_fx").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/sun_fx").gameObject.active = value;
    }

    public virtual bool SFXMoon
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/moon_fx").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/moon_fx").gameObject.active = value;
    }

    public virtual bool SFXRain
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/rain_fx").gameObject.active;
        // Does nothing when the state does not change. Turning rain on starts weatherFX, whose
        // loop ends once the object is deactivated.
        set
        {
            GameObject rain = GameObject.Find("/Level").transform.FindChild("sfx/rain_fx").gameObject;
            if (rain.active == value) return;
            rain.active = value;
            if (value) StartCoroutine_Auto(weatherFX(rain));
        }
    }

    public virtual bool SFXSnow
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/snow_fx").gameObject.active;
        // Same rules as SFXRain, for the snow effect.
        set
        {
            GameObject snow = GameObject.Find("/Level").transform.FindChild("sfx/snow_fx").gameObject;
            if (snow.active == value) return;
            snow.active = value;
            if (value) StartCoroutine_Auto(weatherFX(snow));
        }
    }

    public virtual bool AlternativeLookForTillian
    {
        get => _alternativeLookForTillian;
        set => _alternativeLookForTillian = value;
    }

    public virtual bool SFXAsh
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/ash_fx").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/ash_fx").gameObject.active = value;
    }

    public virtual bool SFXBird
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/bird").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/bird").gameObject.active = value;
    }

    public virtual bool SFXCloud
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/clouds").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/clouds").gameObject.active = value;
    }

    public virtual bool SFXVignetting
    {
        get => GameObject.Find("/Level").transform.FindChild("sfx/vignetting").gameObject.active;
        set => GameObject.Find("/Level").transform.FindChild("sfx/vignetting").gameObject.active = value;
    }

    /// <summary>
    /// Deactivates all eight effect objects, which also ends any running weatherFX loops, and stops
    /// the fire sounds.
    /// </summary>
    public virtual void TurnOffUIEffects()
    {
        Transform sfx = GameObject.Find("/Level").transform.FindChild("sfx");
        sfx.FindChild("sun_fx").gameObject.SetActive(false);
        sfx.FindChild("moon_fx").gameObject.SetActive(false);
        sfx.FindChild("rain_fx").gameObject.SetActive(false);
        sfx.FindChild("snow_fx").gameObject.SetActive(false);
        sfx.FindChild("ash_fx").gameObject.SetActive(false);
        sfx.FindChild("bird").gameObject.SetActive(false);
        sfx.FindChild("clouds").gameObject.SetActive(false);
        sfx.FindChild("vignetting").gameObject.SetActive(false);
        FireController.instance.StopSounds();
    }

    /// <summary>
    /// While the effect object stays active, it switches its particles on and off every 10 to 30
    /// seconds, chosen at random each time. The first switch turns them on. Only rain_fx has a
    /// looping sound, which starts and stops together with the particles.
    /// </summary>
    public virtual IEnumerator weatherFX(GameObject fx)
    {
        fx.SetActive(true);
        ParticleSystem particles = (ParticleSystem)fx.GetComponent(typeof(ParticleSystem));
        var playing = false;
        var weatherSound = string.Empty;
        if (fx.name == "rain_fx") weatherSound = "rain";
        var tmr_wait = 10 + UnityEngine.Random.value * 20;
        while (fx.active)
        {
            tmr_wait -= Time.deltaTime;
            if (!(tmr_wait >= 0))
            {
                tmr_wait = 10 + UnityEngine.Random.value * 20;
                playing = !playing;
                if (playing)
                {
                    particles.Play();
                    if (weatherSound != string.Empty) bgMusic.inst.play(weatherSound, true);
                }
                else
                {
                    particles.Stop();
                    if (weatherSound != string.Empty) bgMusic.inst.stop(weatherSound);
                }
            }
            yield return null;
        }
        bgMusic.inst.stop(weatherSound);
        particles.Stop();
    }

    /// <summary>
    /// Sets the translated text. If a notification is already showing, it only resets the timer to
    /// 3 seconds, so a single NotificationAnim stays in charge of the animator.
    /// </summary>
    public virtual void ShowNotification(string text)
    {
        Transform n = root.FindChild("notification");
        Animator anim = (Animator)n.gameObject.GetComponent(typeof(Animator));
        Text txt = (Text)n.FindChild("txt").gameObject.GetComponent(typeof(Text));
        txt.text = LanguageManager_js.GetText(text);
        if (!(notificationTmr <= 0))
            notificationTmr = 3;
        else
            StartCoroutine_Auto(NotificationAnim(anim));
    }

    /// <summary>
    /// Holds the show flag for notificationTmr seconds, which ShowNotification may extend, and then
    /// hides the notification and sets the timer to 0.
    /// </summary>
    public virtual IEnumerator NotificationAnim(Animator anim)
    {
        notificationTmr = 3;
        anim.SetBool("show", true);
        while (notificationTmr > 0)
        {
            notificationTmr -= Time.deltaTime;
            yield return null;
        }
        anim.SetBool("show", false);
        notificationTmr = 0;
    }

    /// <summary>
    /// Moves the bird to a random height. The eagle animation restarts from its start only when
    /// Random.value exceeds 0.6, and the coroutine then waits 15 to 35 seconds and ends.
    /// </summary>
    public virtual IEnumerator AnimBird()
    {
        Transform birdbody = GameObject.Find("/Level").transform.FindChild("bird");
        Animator bird = (Animator)birdbody.transform.FindChild("eagle_parent").gameObject.GetComponent(typeof(Animator));
        var firsttime = true;
        birdbody.localPosition =
            new Vector3(birdbody.localPosition.x, UnityEngine.Random.Range(500, -250), birdbody.localPosition.z);
        if ((firsttime && UnityEngine.Random.value > 0.6f) || !firsttime)
        {
            bird.Play("eagle_anim", -1, 0);
            bird.Play("eagle_anim");
        }
        firsttime = false;
        yield return new WaitForSeconds(15 + UnityEngine.Random.value * 20);
    }

    /// <summary>
    /// Grows the transform from half its scale to full over about a third of a second, with alpha
    /// following the timer. The sine factor adds an overshoot: at tmr = 0.5 the scale is about 1.25
    /// times the final size. It stops early if the transform is destroyed.
    /// </summary>
    public virtual IEnumerator IconIn(Transform t)
    {
        var tmr = 0f;
        var from = t.localScale / 2;
        var to = t.localScale;
        Component[] sprs = t.gameObject.GetComponentsInChildren(typeof(Image), true);
        while (!(tmr >= 1) && (bool)t)
        {
            tmr += Time.deltaTime * 3;
            t.localScale = Vector3.Lerp(from * (1 + Mathf.Sin(tmr * Mathf.PI) * 2), to, tmr);
            for (int _i = 0, _l = sprs.Length; _i < _l; _i++)
            {
                Color c = ((Image)sprs[_i]).color;
                c.a = tmr;
                ((Image)sprs[_i]).color = c;
            }
            yield return null;
        }
    }

    /// <summary>
    /// The reverse of IconIn. It shrinks towards half scale while alpha goes from 1 to 0 over about
    /// a third of a second. f runs after the loop even if the transform or its images were
    /// destroyed meanwhile.
    /// </summary>
    public virtual IEnumerator IconOut(Transform t, Action f)
    {
        var tmr = 0f;
        var from = t.localScale;
        var to = t.localScale / 2;
        Component[] sprs = t.gameObject.GetComponentsInChildren(typeof(Image), true);
        while (tmr < 1)
        {
            tmr += Time.deltaTime * 3;
            if ((bool)t)
                t.localScale = Vector3.Lerp(from, to * (1 + Mathf.Sin(tmr * Mathf.PI) * 2), tmr);
            for (int _i = 0, _l = sprs.Length; _i < _l; _i++)
                if ((bool)(Image)sprs[_i])
                {
                    Color c = ((Image)sprs[_i]).color;
                    c.a = 1 - tmr;
                    ((Image)sprs[_i]).color = c;
                }
            yield return null;
        }
        f();
    }

    /// <summary>
    /// Pulses the scale once by a factor of 1 + sc·sin(πt) at the given speed, so sc = 0.2 peaks at
    /// 1.2 times halfway through. The original scale is restored exactly, and the transform is then
    /// removed from bulkTransforms.
    /// </summary>
    public virtual IEnumerator AnimBulk(Transform t, float sc, float speed)
    {
        if (axiTools.Contains((UnityScript.Lang.Array)(System.Array)bulkTransforms, t))
            yield break;
        var tmr = 0f;
        bulkTransforms = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulkTransforms, new Transform[1] { t });
        Vector3 scale = t.localScale;
        while (tmr < 1)
        {
            tmr += Time.deltaTime * speed;
            if ((bool)t)
                t.localScale = scale + scale * Mathf.Sin(tmr * Mathf.PI) * sc;
            yield return null;
        }
        if ((bool)t)
            t.localScale = scale;
        var list = (UnityScript.Lang.Array)(System.Array)bulkTransforms;
        list.Remove(t);
        bulkTransforms = (Transform[])list.ToBuiltin(typeof(Transform));
    }

    /// <summary>
    /// Flashes the worker counter label red with a short pulse.
    /// </summary>
    public virtual void AnimNoWorkers()
    {
        Transform[] bulks = new Transform[] { root.FindChild("upperPanel/panel/r6/t") };
        StartCoroutine_Auto(AnimBulkText(bulks));
    }

    /// <summary>
    /// Returns the shortfall for each resource and flashes the labels that fall short. With a cost
    /// of [10,0,...] against totals of [4,0,...] it returns [6,0,...] and pulses only r1. i needs
    /// six entries.
    /// </summary>
    public virtual int[] AnimNoResources(int[] i)
    {
        var r = instance.Resources;
        var bulks = new Transform[0];
        var res = new int[6];
        if (i[0] > r[0])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/r1/t") });
            res[0] = i[0] - r[0];
        }
        if (i[1] > r[1])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/r2/t") });
            res[1] = i[1] - r[1];
        }
        if (i[2] > r[2])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/r3/t") });
            res[2] = i[2] - r[2];
        }
        if (i[3] > r[3])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/r4/t") });
            res[3] = i[3] - r[3];
        }
        if (i[4] > r[4])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/r5/t") });
            res[4] = i[4] - r[4];
        }
        if (i[5] > r[5])
        {
            bulks = (Transform[])RuntimeServices.AddArrays(typeof(Transform), bulks,
                new Transform[1] { root.FindChild("upperPanel/panel/happines/t") });
            res[5] = i[5] - r[5];
        }
        StartCoroutine_Auto(AnimBulkText(bulks));
        return res;
    }

    /// <summary>
    /// Turns the labels red, scales them up to 1.2 and back over about 0.2 seconds, and then sets
    /// their colour to white. Destroyed labels are skipped at each step.
    /// </summary>
    public virtual IEnumerator AnimBulkText(Transform[] bulks)
    {
        for (int _i = 0, _l = bulks.Length; _i < _l; _i++)
            if ((bool)bulks[_i])
                ((Text)bulks[_i].gameObject.GetComponent(typeof(Text))).color = Color.red;
        var tmr = 0f;
        while (tmr < 1)
        {
            tmr += Time.deltaTime * 5;
            for (int _j = 0, _m = bulks.Length; _j < _m; _j++)
                if ((bool)bulks[_j])
                    bulks[_j].localScale = Vector3.one + Vector3.one * Mathf.Sin((float)(tmr * Math.PI)) * 0.2f;
            yield return null;
        }
        for (int _k = 0, _n = bulks.Length; _k < _n; _k++)
            if ((bool)bulks[_k])
                ((Text)bulks[_k].gameObject.GetComponent(typeof(Text))).color = Color.white;
    }

    /// <summary>
    /// Uses the building's existing cloud child or creates one and plays cloud_in. In exclusive
    /// mode the cloud ends once TextIndex equals the number of texts: it plays cloud_out, starts
    /// the stored unit's work on the stored building and clears _cloudBuilding, which makes
    /// ActiveCloud false. Before that it shows the current cloud text. In non-exclusive mode the
    /// text is set only on a new or closing cloud, and an existing cloud gets the switch trigger.
    /// </summary>
    public virtual void ShowCloud(BuildingComponent b, bool exclusive)
    {
        Transform cloud = b.transform.FindChild("cloud");
        var newCloud = false;
        if (!(bool)cloud)
        {
            cloud = ((GameObject)Instantiate((UnityEngine.Object)global::Res.instance.prefabCloud)).transform;
            cloud.SetParent(b.transform);
            cloud.name = "cloud";
            cloud.position = b.CloudPos;
            cloud.gameObject.SetActive(true);
            ((Animator)cloud.gameObject.GetComponent(typeof(Animator))).Play("cloud_in");
            newCloud = true;
        }
        if (exclusive) {
            if (b.building.LevelParams[b.Level].cloud.TextIndex == b.building.LevelParams[b.Level].cloud.Texts.Length) {
                ((Animator)cloud.gameObject.GetComponent(typeof(Animator))).Play("cloud_out");
                _cloudUnit.StartWork(_cloudBuilding);
                _cloudBuilding = null;
            } else ((Text)cloud.FindChild("back/text").gameObject.GetComponent(typeof(Text))).text =
                    LanguageManager_js.GetText(b.building.LevelParams[b.Level].cloud.Text);
        } else {
            if (((Animator)cloud.gameObject.GetComponent(typeof(Animator))).GetCurrentAnimatorStateInfo(0).IsName("cloud_out") || newCloud)
                ((Text)cloud.FindChild("back/text").gameObject.GetComponent(typeof(Text))).text =
                    LanguageManager_js.GetText(b.building.LevelParams[b.Level].cloud.Text);
            if (!newCloud) ((Animator)cloud.gameObject.GetComponent(typeof(Animator))).SetTrigger("switch");
        }
    }

    public virtual void ShowCloud(BuildingComponent b)
    {
        ShowCloud(b, false);
    }

    /// <summary>
    /// Stores the building and unit used by exclusive clouds. Background clicks then call
    /// ShowCloudNext until the texts run out and the unit starts work.
    /// </summary>
    public virtual void ShowCloud(BuildingComponent b, Unit u)
    {
        _cloudBuilding = b;
        _cloudUnit = u;
        ShowCloud(b, true);
    }

    /// <summary>
    /// Sends the switch trigger only to a cloud that is currently in its cloud_in state.
    /// </summary>
    public virtual void CloseCloud(BuildingComponent b)
    {
        Transform cloud = b.transform.FindChild("cloud");
        if ((bool)cloud)
            if (((Animator)cloud.gameObject.GetComponent(typeof(Animator))).GetCurrentAnimatorStateInfo(0).IsName("cloud_in"))
                ((Animator)cloud.gameObject.GetComponent(typeof(Animator))).SetTrigger("switch");
    }

    public virtual bool ActiveCloud
    {
        // True from ShowCloud(b, u) until the exclusive cloud runs out of texts.
        get => !(_cloudBuilding == null);
    }

    public virtual void ShowCloudNext()
    {
        ShowCloud(_cloudBuilding, true);
    }

    /// <summary>
    /// Passing null hides the block icon. Otherwise the icon moves to the building's position and
    /// is shown.
    /// </summary>
    public virtual void IconBlock(BuildingComponent b)
    {
        if (!b)
            iconBlock.enabled = false;
        else
        {
            iconBlock.transform.position = b.Pos;
            iconBlock.enabled = true;
        }
    }

    public virtual void ShowNoPath()
    {
        StartCoroutine_Auto(WayPointsController.instance.DrawBrokenPath());
    }

    /// <summary>
    /// Records pause as 1 or 0 and schedules one combined evaluation. GameModes.DontUsePause turns
    /// this off.
    /// </summary>
    public virtual void OnApplicationPause(bool b)
    {
        if (GameModes.instance.DontUsePause) return;
        infopause = !b ? 0 : 1;
        StartCoroutine_Auto(showpausefocusinfo());
    }

    /// <summary>
    /// Records focus as 1 or 0, with the same combined evaluation as OnApplicationPause.
    /// </summary>
    public virtual void OnApplicationFocus(bool b)
    {
        if (GameModes.instance.DontUsePause) return;
        infofocus = !b ? 0 : 1;
        StartCoroutine_Auto(showpausefocusinfo());
    }

    /// <summary>
    /// Only one evaluation runs at a time. Waiting one frame lets pause and focus events from the
    /// same frame both be recorded before they are read. The default is to pause on focus loss or
    /// any pause event, and the cases below refine that default.
    /// </summary>
    public virtual IEnumerator showpausefocusinfo()
    {
        if (showingpausefocus)
            yield break;
        showingpausefocus = true;
        yield return null;
        var pause = false;
        if (infofocus == 0 || infopause != 0)
            pause = true;
        // Focus gained with an unpause resumes play. Focus lost with a pause stops play and stamps
        // states.
        if (infofocus == 1 && infopause == 0)
        {
            prevstate = 0;
            pause = false;
        }
        else if (infofocus == 0 && infopause == 1)
        {
            prevstate = 1;
            pause = true;
            states = Time.realtimeSinceStartup;
            StartCoroutine_Auto(clearstack());
        }
        else if (infofocus == -1 && infopause == 0)
        {
            // An unpause with no focus event stays paused in fullscreen. In a window it stays
            // paused only if states was stamped less than 0.2 s ago.
            prevstate = 2;
            if (Screen.fullScreen)
                pause = true;
            else
            if (!(states <= 0) && !(Time.realtimeSinceStartup - states >= 0.2f))
                pause = true;
            else
                pause = false;
            states = 0;
        }
        else if (infofocus == 1 && infopause == -1)
        {
            prevstate = 3;
            pause = false;
        }
        else
            prevstate = 4;

        // timeScale is saved only when the overlay first appears and restored only when it goes
        // away. Repeated pauses therefore never overwrite the saved value with 0.
        if (!pausePlane.gameObject.active && pause)
        {
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

        else if (pausePlane.gameObject.active && !pause)
            Time.timeScale = savedTimeScale;

        pausePlane.gameObject.active = pause;
        AudioListener.pause = pause;
        if (infofocus != -1)
            prevfocus = infofocus;
        if (infopause != -1)
            prevpause = infopause;
        // Clears both inputs, so the next evaluation only sees events that arrive after this one.
        infopause = -1;
        infofocus = -1;
        showingpausefocus = false;
    }

    /// <summary>
    /// Clears the focus-loss stamp two frames after it is set, which closes the window used in
    /// showpausefocusinfo.
    /// </summary>
    public virtual IEnumerator clearstack()
    {
        yield return null;
        yield return null;
        states = 0;
    }

    public virtual void ShowCE()
    {
        windowExtras.instance.Show();
    }

    /// <summary>
    /// After the frame has rendered, copies a 600x400 block of pixels from the screen's lower-left
    /// corner into test_texture. It then shows the result on the test_texture child as a sprite at
    /// one pixel per unit.
    /// </summary>
    public virtual IEnumerator CreatePlane(Transform t)
    {
        int w = 600, h = 400;
        yield return new WaitForEndOfFrame();
        test_texture = new Texture2D(w, h);
        test_texture.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        test_texture.Apply();
        ((SpriteRenderer)this.transform.FindChild("test_texture").gameObject.GetComponent(typeof(SpriteRenderer))).sprite =
            Sprite.Create(test_texture, new Rect(0, 0, test_texture.width, test_texture.height), new Vector2(0.5f, 0.5f), 1);
        yield break;
    }

    [Serializable]
    public enum CeItemsPanelType
    {
        collectables,
        morph,
        secretitem,
        photo
    }

    

    /// <summary>
    /// Destroys the panel and shrinks the stack only while the counter is above zero, so later
    /// panels keep the 115-unit spacing.
    /// </summary>
    public virtual void cePanelOpenCounterDecrease(GameObject CeItemsPanel)
    {
        if (cePanelOpenCounter > 0) {
            cePanelOpenCounter--;
            Destroy(CeItemsPanel);
        }
    }

    /// <summary>
    /// Outside CE mode only the secretitem and photo panels appear. Each call creates a panel,
    /// stacks it below the panels already open, plays the achievement sound and the show animation,
    /// and marks the score as changed.
    /// </summary>
    public virtual void ShowCeItemsPanel(CeItemsPanelType value, int index)
    {
        if (!GameModes.instance.CE && value != iUI.CeItemsPanelType.secretitem && value != iUI.CeItemsPanelType.photo)
            return;
        Transform ceItems = root.FindChild("ceItems");
        GameObject ceItemsPanel = (GameObject)Instantiate((UnityEngine.Object)global::Res.instance.prefabCeItemsPanel);
        ceItemsPanel.transform.SetParent(ceItems);
        Transform ceitem_Header = ceItemsPanel.transform.FindChild("Header");
        int objectsCounter = 0;
        string lang_string = string.Empty;
        switch (value)
        {
            case CeItemsPanelType.collectables:
                {
                    bool[] CSObj = CEController.instance.CollectObjects;
                    for (int countObjects = 0, ctObjLimit = CSObj.Length; countObjects < ctObjLimit; countObjects++)
                        objectsCounter += !CSObj[countObjects] ? 0 : 1;
                    lang_string = "collectablesfound";
                    break;
                }
            case CeItemsPanelType.morph:
                {
                    bool[] CEOBJ = CEController.instance.MorphObjects;
                    for (int countObjects2 = 0, ctObjLimit2 = CEOBJ.Length; countObjects2 < ctObjLimit2; countObjects2++)
                        objectsCounter += !CEOBJ[countObjects2] ? 0 : 1;
                    lang_string = "morphfound";
                    break;
                }
            case CeItemsPanelType.secretitem:
                lang_string = "secretitemfound";
                break;
            case CeItemsPanelType.photo:
                lang_string = "photofound";
                break;
            default:
                break;
        }
        ((Text)ceitem_Header.gameObject.GetComponent(typeof(Text))).text =
            LanguageManager_js.GetText("UI.CE." + lang_string);
        var desc_text = LanguageManager_js.GetText("UI.CE." + lang_string + "Desc");

        // "@" in the translated description becomes "found/60", so 12 found collectables read
        // "12/60". For secretitem and photo the count stays 0.
        desc_text = desc_text.Replace("@", objectsCounter.ToString() + "/60");

        ((Text)ceitem_Header.FindChild("Desc").gameObject.GetComponent(typeof(Text))).text =
            desc_text;
        var img = (Image)ceItemsPanel.transform.FindChild("img").gameObject.GetComponent(typeof(Image));
        // Collectables and morph panels load their icon by the same key as the text. A secretitem
        // panel keeps the prefab's sprite at its native size, and a photo panel's image is left
        // unchanged.
        if (value != iUI.CeItemsPanelType.photo)
        {
            if (value != iUI.CeItemsPanelType.secretitem)
                img.sprite = (Sprite)UnityEngine.Resources.Load("Art/GUI/Icons/" + lang_string, typeof(Sprite));
            img.SetNativeSize();
        }
        // Each open panel moves the next one down 115 units. With two panels already open, the
        // third is placed at y = -230.
        var y = cePanelOpenCounter * -115;
        ceItemsPanel.transform.localPosition =
            new Vector3(ceItemsPanel.transform.localPosition.x, y, ceItemsPanel.transform.localPosition.z);
        bgMusic.inst.play("achievement");
        ((Animator)ceItemsPanel.transform.gameObject.GetComponent(typeof(Animator))).Play("show");
        ScoreController.instance.HasChanges = true;
        cePanelOpenCounter++;
        switch (value)
        {
            case iUI.CeItemsPanelType.collectables:
                {
                    bool[] CEOBJ = CEController.instance.MorphObjects;
                    for (int countObjects2 = 0, ctObjLimit2 = CEOBJ.Length; countObjects2 < ctObjLimit2; countObjects2++)
                        objectsCounter += !CEOBJ[countObjects2] ? 0 : 1;
                    break;
                }
            case iUI.CeItemsPanelType.morph:
                {
                    bool[] CSObj = CEController.instance.CollectObjects;
                    for (int countObjects = 0, ctObjLimit = CSObj.Length; countObjects < ctObjLimit; countObjects++)
                        objectsCounter += !CSObj[countObjects] ? 0 : 1;
                    break;
                }
            case iUI.CeItemsPanelType.secretitem:
                break;

            default:
                break;
        }
    }
}
