/*
 * Places a building on the map, switches its skins and level sprite groups, wires its colliders
 * and own UI buttons to hover and click handlers, builds localized info text from per-level
 * config, and drives a status icon above it. Init must run first: it finds the UI and skin
 * children, picks the first skin (or uses the object itself as skin root), collects the level
 * transforms and click colliders, then LateInit reapplies the position and message state. Every
 * change of position, angle, distance or mirroring goes through the Pos setter, which also moves
 * the buildings held by a BuildingPlace and the siblings that share one. Finished work arrives
 * through UnitReached and UnitStopWork, which spend items, fly rewards and then either remove the
 * building or raise its level. The status icon is picked by UpdateStatusIcon, and the endless
 * StatusBlink coroutine started in CreateStatusIcons shows and hides it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Random = UnityEngine.Random;

[Serializable]
public class BuildingComponent : MonoBehaviour
{
    public GameObject circle;

    /// <summary>
    /// Offset from the object's position to the highest collider top edge, measured by
    /// SetupLevelColliders while the object sits at local zero; InfoPos, CloudPos and ProgressPos
    /// add it to the world position.
    /// </summary>
    private Vector2 _infoPos = Vector2.zero;
    /// <summary>
    /// Depth base used by ScreenZ only while no waypoint is connected.
    /// </summary>
    private int _order = 0;
    /// <summary>
    /// Polar offset of the drawn building from _pos: _angle in degrees and _distance in world
    /// units, with the horizontal part negated while _invert is set.
    /// </summary>
    private int _angle = 0;
    private int _distance = 0;
    private Vector2 _pos = Vector2.zero;
    private bool _invert = false;
    private int _level = 0;
    /// <summary>
    /// -1 means no cap; otherwise the highest level index the Level setter allows.
    /// </summary>
    private int _level_max = -1;
    /// <summary>
    /// One slot per config level, filled by SetupLevelTransforms; a slot is null when the matching
    /// "LevelN" child is absent.
    /// </summary>
    private Transform[] _levels_transform = new Transform[0];

    private Transform _ob3D = null;
    /// <summary>
    /// Kept as a whole number and reapplied to the ModelHolder's Y rotation every time the
    /// colliders are set up.
    /// </summary>
    private int _angle3D = 0;

    /// <summary>
    /// While set, its Order replaces _order in ScreenZ.
    /// </summary>
    private WayPoint _connectedPoint;

    private Unit _waitingFor;

    /// <summary>
    /// World bounds of the current skin's "_colliders/c0" box, read by UIStatusPos.
    /// </summary>
    private Bounds _bounds;

    private BuildingPlace _buildingPlace = null;

    private GiveItem _selectedItem = null;
    private BuildingComponent _selectedBuilding = null;

    private ExchangeResource _selectedResource = null;
    /// <summary>
    /// Hooks every Button under the "UI" child (inactive ones too) to UIButtonClick, and adds an
    /// EventTrigger that routes pointer enter and exit to UIButtonIn and UIButtonOut, before the
    /// skin, level and collider setup.
    /// </summary>
    public virtual void Init()
    {
        inv = transform.FindChild("invisible");
        ownui = transform.FindChild("UI");

        if (ownui)
        {
            Component[] buttons = ownui.GetComponentsInChildren(typeof (UnityEngine.UI.Button), true);
            for (int x = 0,
                     count = buttons.Length; x < count; x++)
            {
                // The button variable is declared inside the loop, so each delegate below captures
                // its own button and not the last one.
                UnityEngine.UI.Button button = buttons[x] as UnityEngine.UI.Button;
                button.onClick.AddListener(delegate { UIButtonClick(button.gameObject); });
                UnityEngine.EventSystems.EventTrigger.Entry entryIn = new UnityEngine.EventSystems.EventTrigger.Entry();
                entryIn.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
                entryIn.callback.AddListener(delegate (UnityEngine.EventSystems.BaseEventData eventData) { UIButtonIn(button.gameObject); });

                UnityEngine.EventSystems.EventTrigger.Entry entryOut = new UnityEngine.EventSystems.EventTrigger.Entry();
                entryOut.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
                entryOut.callback.AddListener(delegate (UnityEngine.EventSystems.BaseEventData eventData) { UIButtonOut(button.gameObject); });

                UnityEngine.EventSystems.EventTrigger trigger =
                    button.gameObject.AddComponent(typeof (UnityEngine.EventSystems.EventTrigger)) as UnityEngine.EventSystems.EventTrigger;
                // The trigger gets a new list holding only the enter and exit entries.
                trigger.delegates = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
                trigger.delegates.Add(entryIn);
                trigger.delegates.Add(entryOut);
            }
        }

        // Starting at -1 keeps the Skin setter's equality check from skipping the first assignment
        // of 0.
        _skin = -1;
        _skinRoot = transform.FindChild("_skins");
        if (_skinRoot)
        {
            _skins = new Transform[0];
            // Each direct child of "_skins" is appended in order, so its index here is its skin
            // number.
            foreach (Transform skin in _skinRoot)
            {
                _skins =
                    ((Transform[]) (RuntimeServices.AddArrays(typeof (Transform), _skins, new Transform[] {skin})));
            }

            // Setting Skin also runs the level and collider setup, which the else branch has to
            // call directly.
            if (_skins.Length > 0) Skin = 0;
        }
        else
        {
            // With no "_skins" child, the Level and _colliders children are looked up on the
            // object itself.
            _skinRoot = transform;

            SetupLevelTransforms();
            SetupLevelColliders();
        }

        autoAnim = GetComponent(typeof (AutoAnim)) as AutoAnim;
        LateInit();
    }

    public virtual Transform ob3D
    {
        get { return _ob3D; }
    }

    public virtual int Skin
    {
        get { return _skin; }
        set
        {
            // A value at or above the skin count leaves _skin unchanged, but the remaining steps
            // still run for the current skin.
            if (_skin == value) return;
            if (value < _skins.Length) _skin = value;
            for (int i = 0; i < _skins.Length; i++) _skins[i].gameObject.SetActive(_skin == i);
            // Later lookups of "LevelN", "_colliders", "ModelHolder" and "CloudPos" all search
            // under the active skin.
            _skinRoot = _skins[_skin];

            SetupLevelTransforms();
            SetupLevelColliders();

            FastLevelChange();
            if (EditorController.instance.Active)
                EditorController.instance.AddDragBuilding(this);

            // _level is unchanged here, so the Level setter takes its equal-value branch and only
            // fires the updateLevel auto-anim event, with no fade.
            Level = _level;
        }
    }

    public virtual Transform[] Skins
    {
        get { return _skins; }
    }


    /// <summary>
    /// Looks up "Level0", "Level1", and so on under _skinRoot, one per config level; missing
    /// children are kept as null so array indices stay equal to level numbers. With no config the
    /// previous array is kept.
    /// </summary>
    public virtual void SetupLevelTransforms()
    {
        if (building != null)
        {
            _levels_transform = new Transform[0];
            for (int i = 0; i < building.Levels; i++)
            {
                _levels_transform =
                    ((Transform[])
                        (RuntimeServices.AddArrays(typeof (Transform), _levels_transform,
                            new Transform[] {_skinRoot.FindChild("Level" + i)})));
            }
        }
    }

    /// <summary>
    /// Only box colliders whose direct parent is named "_colliders" become click colliders. Each
    /// gets a dragable, added if missing, that cannot be dragged and that forwards click, enter and
    /// exit to the Building* handlers.
    /// </summary>
    public virtual void SetupLevelColliders()
    {
        _colliders = new BoxCollider[0];
        _infoPos = Vector2.zero;

        // Moving to local zero for the measurement makes the bounds-derived _infoPos a
        // parent-relative offset; the old position is restored below.
        Vector3 old = transform.localPosition;
        transform.localPosition = Vector3.zero;

        Component[] gbc = _skinRoot.GetComponentsInChildren(typeof (BoxCollider), true);
        for (int x = 0,
                 count = gbc.Length; x < count; x++)
        {
            if (((((BoxCollider) (gbc[x])).transform.parent) as UnityEngine.Object).name != "_colliders")
            {
                continue;
            }

            _colliders =
                ((BoxCollider[])
                    (RuntimeServices.AddArrays(typeof (BoxCollider), _colliders,
                        new BoxCollider[] {(((BoxCollider) (gbc[x])))})));

            dragable di = ((dragable) (((BoxCollider) (gbc[x])).gameObject.GetComponent(typeof (dragable))));
            if (!di)
                di = ((dragable) (((BoxCollider) (gbc[x])).gameObject.AddComponent(typeof (dragable))));
            di.freezed = true;
            di.dragDisable = true;
            di.OnClick = BuildingClick;
            di.OnIn = BuildingIn;
            di.OnOut = BuildingOut;

            // Top centre of the box: bounds centre plus its half height. For example, centre y 30
            // and extents.y 20 give y 50.
            Vector3 pos = ((BoxCollider) (gbc[x])).bounds.center +
                          ((Vector3) (new Vector2(0, ((BoxCollider) (gbc[x])).extents.y)));
            // _infoPos keeps the highest top-edge point over the current skin's click colliders.
            if (pos.y > _infoPos.y)
                _infoPos = pos;
        }

        // The box named c0 defines Bounds, which UIStatusPos and the status holder placement
        // depend on.
        _bounds = ((BoxCollider) (_skinRoot.FindChild("_colliders/c0").GetComponent(typeof (BoxCollider)))).bounds;

        _ob3D = _skinRoot.FindChild("ModelHolder");
        _cloudPos = _skinRoot.FindChild("CloudPos");

        transform.localPosition = old;

        // The model holder is optional; when present it gets the stored Y angle back.
        if (_ob3D)
        {
            Vector3 euler = _ob3D.localEulerAngles;
            euler.y = _angle3D;
            _ob3D.localEulerAngles = euler;
        }
    }

    public virtual Vector2 UIStatusPos
    {
        get
        {
            // Half-way between the bounds centre and the bottom edge: centre (0,100) with
            // extents.y 40 gives (0,80).
            return Bounds.center - ((Vector3) (new Vector2(0, Bounds.extents.y/2)));
        }
    }

    public virtual BoxCollider[] Colliders
    {
        get { return _colliders; }
    }

    private BoxCollider[] _colliders;


    public virtual void Start()
    {
    }

    public virtual void Awake()
    {
    }


    public virtual Building LoadBuildingConfig()
    {
        // The config is looked up by the GameObject's name.
        return XmlController.instance.LoadBuildingConfig(name);
    }

    public virtual Building building
    {
        get
        {
            // Loaded on first read; assigning null makes the next read load it again.
            if (_building == null) _building = LoadBuildingConfig();
            return _building;
        }
        set { _building = value; }
    }

    public virtual Bounds Bounds
    {
        get { return _bounds; }
    }

    public virtual BuildingPlace buildingPlace
    {
        get { return _buildingPlace; }
        set { _buildingPlace = value; }
    }

    public virtual GiveItem selectedItem
    {
        get { return _selectedItem; }
        set { _selectedItem = value; }
    }

    public virtual BuildingComponent selectedBuilding
    {
        get { return _selectedBuilding; }
        set { _selectedBuilding = value; }
    }

    public virtual ExchangeResource selectedResource
    {
        get { return _selectedResource; }
        set { _selectedResource = value; }
    }

    public virtual Vector3 StackPosition()
    {
        return new Vector3(0, 0, -5);
    }

    public virtual Vector2 PosBuilding
    {
        get
        {
            // Same offset formula as the Pos setter but nothing is moved. For example, _pos
            // (100,50), angle 90, distance 20, not inverted: sin gives 1, so x 120; cos rounds to
            // 0, so y 50.
            return
                new Vector2(
                    _pos.x +
                    Mathf.Round(Mathf.Sin((_angle*Mathf.PI)/180)*_distance*(!_invert ? 1 : -1)),
                    _pos.y +
                    Mathf.Round(Mathf.Cos((_angle*Mathf.PI)/180)*_distance));
        }
    }

    public virtual Vector2 Pos
    {
        get { return _pos; }
        set
        {
            // x and y are written in separate steps, then z is derived from the new world y
            // through ScreenZ.
            _pos = value;
            Vector3 position = transform.position;
            position.x =
                (_pos.x + Mathf.Round(Mathf.Sin((_angle*Mathf.PI)/180)*_distance*(!_invert ? 1 : -1)));
            transform.position = position;
            position = transform.position;
            position.y = (_pos.y + Mathf.Round(Mathf.Cos((_angle*Mathf.PI)/180)*_distance));
            transform.position = position;
            Vector3 localPosition = transform.localPosition;
            localPosition.z = ScreenZ(transform.position.y);
            transform.localPosition = localPosition;

            // When this object is itself a place, each held building is detached before it gets
            // the new angle, so its own Pos setter cannot write values back into this place; the
            // second loop passes distance, mirroring and base position and then reattaches it.
            var place = this as BuildingPlace;
            if (place)
            {
                BuildingComponent[] held = place.buildingsComponent;
                for (int x = 0,
                         count = held.Length; x < count; x++)
                {
                    held[x].buildingPlace = null;
                    held[x].Angle = (Angle);
                }


                for (int x = 0,
                         count = held.Length; x < count; x++)
                {
                    held[x].Distance = (Distance);
                    held[x].Invert = (Invert);
                    held[x].Pos = (Pos);
                    held[x].buildingPlace = place;
                }
            }

            // The place's list is emptied while it receives this building's angle, distance and
            // mirroring, so the place's own Pos setter does not move the held buildings (this one
            // included) in the middle of the update; then the list is restored.
            if (buildingPlace)
            {
                BuildingComponent[] old = buildingPlace.buildingsComponent;
                buildingPlace.buildingsComponent = new BuildingComponent[0];
                buildingPlace.Angle = (Angle);
                buildingPlace.Distance = (Distance);
                buildingPlace.Invert = (Invert);
                buildingPlace.buildingsComponent = old;

                BuildingComponent[] siblings = buildingPlace.buildingsComponent;
                // Siblings get the same values with their place link cleared during the update,
                // but keep their own base position.
                for (int x = 0,
                         count = siblings.Length; x < count; x++)
                    if (siblings[x] && siblings[x] != this)
                    {
                        siblings[x].buildingPlace = null;
                        siblings[x].Angle = (Angle);
                        siblings[x].Distance = (Distance);
                        siblings[x].Invert = (Invert);
                        siblings[x].buildingPlace = buildingPlace;
                    }
            }


            // The circle goes at the opposite offset divided by the local scale, which cancels
            // both the scale and the negative x scale from Invert, so it marks the base point _pos
            // with z -1.
            if (!circle) return;
            circle.transform.localPosition =
                new Vector3(
                    Mathf.Sin((_angle*Mathf.PI)/180)*-_distance/transform.localScale.x,
                    Mathf.Cos((_angle*Mathf.PI)/180)*-_distance/transform.localScale.y, -1);
        }
    }

    public virtual bool Fire
    {
        get { return _fire; }
        set
        {
            // The info panel is refreshed only on an actual change.
            if (_fire != value) iUI.instance.UpdateInfo();
            _fire = value;
        }
    }

    public virtual Vector2 CloudPos
    {
        // Falls back to the info point when the skin has no "CloudPos" child.
        get { return (!_cloudPos ? transform.position + (Vector3) _infoPos : _cloudPos.position); }
    }

    public virtual Vector2 InfoPos
    {
        get { return (transform.position + (Vector3) _infoPos); }
    }

    public virtual Vector2 ProgressPos
    {
        // 40 units above the info point.
        get { return (transform.position + (Vector3) _infoPos + ((Vector3) new Vector2(0, 40))); }
    }

    public virtual float PosZ
    {
        get { return transform.position.z; }
    }

    public virtual float ScreenZ(float y)
    {
        // Depth grows with y: order 3 and y 12 give -3 + 120 = 117.
        return -(_connectedPoint == null ? _order : _connectedPoint.Order) + y*10;
    }

    public virtual int Angle
    {
        get { return _angle; }
        set
        {
            // Equal values return early; otherwise the Pos setter runs again with the same base to
            // move the building.
            if (_angle == value) return;
            _angle = value;
            Pos = _pos;
        }
    }

    public virtual float Angle3D
    {
        // Reads -1 when there is no model holder; set values are truncated to whole degrees.
        get { return _ob3D ? _angle3D : -1; }
        set
        {
            if (!_ob3D) return;
            if (value == _angle3D)
                return;
            _angle3D = (int) value;
            Vector3 euler = _ob3D.localEulerAngles;
            euler.y = _angle3D;
            _ob3D.localEulerAngles = euler;
        }
    }

    public virtual int Distance
    {
        get { return _distance; }
        set
        {
            if (_distance == value) return;
            _distance = value;
            Pos = _pos;
        }
    }

    public virtual bool Invert
    {
        get { return _invert; }
        set
        {
            // The x scale keeps its size and only changes sign. Each direct child's "levelInfo"
            // child gets x scale +1 or -1 in step with the flip.
            if (_invert == value) return;
            _invert = value;

            float scale = Mathf.Abs(transform.localScale.x);
            Vector3 localScale = transform.localScale;
            localScale.x =
                (scale*(!_invert ? 1 : -1));
            transform.localScale = localScale;
            // Only direct children are scanned, and a "levelInfo" is searched only under children
            // that have children.
            foreach (Transform child in transform)
            {
                Transform tinfo = null;
                if (child.childCount > 0)
                {
                    tinfo = child.FindChild("levelInfo");
                }

                if (tinfo)
                {
                    Vector3 infoScale = tinfo.transform.localScale;
                    infoScale.x =
                        (!_invert ? 1 : -1);
                    tinfo.transform.localScale = infoScale;
                }
            }

            Pos = _pos;
        }
    }

    public virtual int Level
    {
        get { return _level; }
        set
        {
            // Assigning the current level only replays the updateLevel auto-anim event.
            if (_level == value)
            {
                EventAutoAnim(AutoAnimEventType.updateLevel);
                return;
            }

            int from = _level;
            // The upper limit is LevelMax when a cap is set, else the last level: with 4 levels
            // and no cap, 7 becomes 3; with cap 1 it becomes 1.
            _level = Mathf.Clamp(value, 0, (LevelMax < 0 ? Levels - 1 : LevelMax));

            // The new level's sprites are switched on at once; AnimLevelChange then fades between
            // old and new, but not in the editor or while the object is inactive.
            FastLevelChange();

            if (EditorController.instance.Active)
            {
            }
            else if (gameObject.activeSelf)
                AnimLevelChange(from);
            if (UpdateLevel != null)
                UpdateLevel();
            EventAutoAnim(AutoAnimEventType.updateLevel);

            SetupMessage();

            iUI.instance.UpdateInfo();
        }
    }

    public virtual void EventAutoAnim(AutoAnimEventType @event)
    {
        if (autoAnim)
            autoAnim.AnimPlay(_level, @event);
    }

    public virtual void FastLevelChange()
    {
        // Nothing to switch when there are no level transforms.
        if (_levels_transform == null) return;
        if (RuntimeServices.EqualityOperator(_levels_transform, new object[] { })) return;
        int i = 0;
        for (int x = 0,
                 count = _levels_transform.Length; x < count; x++)
        {
            if (!_levels_transform[x])
            {
                continue;
            }

            _levels_transform[x].gameObject.SetActive(_level == i);
            i++;
        }
    }

    public virtual void AnimLevelChange(int from)
    {
        // Upgrade sound and animation play only when the level rose and the game has not ended;
        // the fade runs in every case, a level drop included.
        if (!GameController.instance.gameEnd)
            if (from < Level)
            {
                CallSound.buildingUpgrade(this);
                UIAnim.instance.AnimUpgrade(this);
            }

        StartCoroutine_Auto(FadeAnim(from));
    }

    public virtual IEnumerator FadeAnim(int from)
    {
        // Runs for about one second of frame time. FastLevelChange has already hidden the old
        // level, so it is switched back on for the fade and off again at the end. After 0.25 s the
        // old sprites have alpha 0.75 and the new ones 0.25.
        if (_levels_transform != null && !RuntimeServices.EqualityOperator(_levels_transform, new object[] {}) && from != Level)
        {
            if (_levels_transform[from]) _levels_transform[from].gameObject.SetActive(true);
            Component[] a =
                _levels_transform[from]
                    ? _levels_transform[from].GetComponentsInChildren(typeof(SpriteRenderer), true)
                    : new Component[] {};
            Component[] b =
                _levels_transform[Level]
                    ? _levels_transform[Level].GetComponentsInChildren(typeof(SpriteRenderer), true)
                    : new Component[] {};

            float tmr = 0;

            while (tmr < 1)
            {
                tmr += Time.deltaTime;
                foreach (SpriteRenderer s in a)
                {
                    float alpha = 1 - tmr;
                    Color color = s.color;
                    color.a = (alpha);
                    s.color = color;
                }

                foreach (SpriteRenderer s in b)
                {
                    float alpha = tmr;
                    Color color = s.color;
                    color.a = (alpha);
                    s.color = color;
                }

                yield return null;
            }

            if (_levels_transform[from]) _levels_transform[from].gameObject.SetActive(false);
        }
    }

    public virtual int Levels
    {
        get { return building.Levels; }
    }

    public virtual int LevelMax
    {
        get { return _level_max; }
        set
        {
            if (_level_max == value) return;
            // A cap can be at most the second-to-last level: with 5 levels, 9 becomes 3. The
            // current level is then re-clamped through the Level setter, which may fade down.
            _level_max = Mathf.Clamp(value, -1, Levels - 2);

            Level = Mathf.Clamp(Level, 0, (LevelMax < 0 ? Levels - 1 : LevelMax));
        }
    }
    public virtual Unit WaitingFor
    {
        get { return _waitingFor; }
        set { _waitingFor = value; }
    }

    public virtual void AddCircle()
    {
        if (circle) return;
        // The "Editor/tempCP" prefab is placed under the current skin's _colliders, and the Pos
        // call then puts it at the base point.
        GameObject def = Resources.Load("Editor/tempCP", typeof(GameObject)) as GameObject;
        circle = UnityEngine.Object.Instantiate(def) as GameObject;

        circle.name = "circle";
        circle.transform.SetParent(_skinRoot.FindChild("_colliders"));
        Pos = _pos;
    }

    public virtual void DelCircle()
    {
        if (circle)
        {
            UnityEngine.Object.Destroy(circle);
            circle = null;
        }
    }
    public virtual WayPoint ConnectedPoint
    {
        get { return _connectedPoint; }
        set
        {
            // Connecting calls the hook first and then snaps the base to the waypoint's position,
            // where ScreenZ now uses the waypoint's Order; disconnecting does not move the
            // building.
            _connectedPoint = value;
            if (_connectedPoint == null) OnWayPointDisconnect();
            else
            {
                OnWayPointConnect();
                Pos = _connectedPoint.Pos;
            }
        }
    }

    public virtual void OnWayPointConnect()
    {
    }

    public virtual void OnWayPointDisconnect()
    {
    }

    public virtual void OnBuildingDel()
    {
        BuildingsController.instance.DelAnim(this);
    }

    public BuildingComponent()
    {
        _pos = Vector2.zero;
        _level_max = -1;
        _levels_transform = new Transform[0];
        _skin = -1;
        // Sprite tags put into info text by GetUnitSprite and the %workers, %soldiers and %doctors
        // tokens.
        workerSprite = "<sprite=6>";
        soldierSprite = "<sprite=8>";
    }

    /// <summary>
    /// Of these hooks, the Level setter invokes UpdateLevel after each real level change.
    /// </summary>
    public UpdateState_d UpdateState;
    public UpdateLevel_d UpdateLevel;
    public Del_d Delete;
    public OwnEditor_d OwnEditor;
    public InfoProgressHook_d InfoProgressHook;

    private Transform[] _skins;
    private int _skin;
    private Transform _skinRoot;
    private Transform inv;
    private Transform _cloudPos;
    /// <summary>
    /// Counts down in UpdateCloud until the next cloud is shown.
    /// </summary>
    private float _cloudTimer = 0;
    private bool _fire = false;
    private string workerSprite;
    private string soldierSprite;
    private AutoAnim autoAnim;

    private Transform uistatus;
    private Transform _statusIcon = null;
    private StatusIconType _currentStatus = StatusIconType.none;
    private UnityEngine.UI.Image _statusBlink = null;
    /// <summary>
    /// True while StatusIconHide runs, so StatusBlink does not start a second hide.
    /// </summary>
    private bool StatusHiding;
    private int StatusIconAnim = 0;

    private Transform ownui;
    private bool ownuishown;
    private GameObject _overUIbtn = null;

    private Building _building;

    public virtual GameObject overUIbtn
    {
        // Reads null while the own UI is hidden, whatever was stored.
        get { return ShowUI ? _overUIbtn : null; }
        set { _overUIbtn = value; }
    }

    public virtual void UIButtonIn(GameObject btn)
    {
        // Non-interactable buttons get no hover handling. Otherwise the hand cursor is set, the
        // cursor's eventSender is cleared, the hovered button is recorded and the info panel opens
        // for it.
        if (!((btn.GetComponent(typeof (UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable)) return;

        cursor.instance.eventSender = null;
        cursor.instance.ActiveCursor = CursorState.hand;

        overUIbtn = btn;
        StartCoroutine_Auto(InfoPanel.inst.Show(this, btn.transform));
    }

    public virtual void UIButtonOut(GameObject btn)
    {
        if (!((btn.GetComponent(typeof (UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable)) return;
        cursor.instance.ActiveCursor = CursorState.arrow;
        overUIbtn = null;
        InfoPanel.inst.Hide();
    }

    public virtual void UIButtonClick(GameObject btn)
    {
    }

    public virtual void BuildingClick(GameObject ob)
    {
        GameController.instance.BuildingClick(this);
    }

    public virtual void BuildingIn(GameObject ob)
    {
        // Leaving and entering are debounced over one frame: BuildingOut only marks this building
        // and defers the real exit. If the pointer enters this building again within that frame,
        // for example by crossing to another of its colliders, the pending exit is cancelled and
        // GameController sees neither an out nor an in.
        if (BuildingsController.instance.mouseout == this)
        {
            BuildingsController.instance.mouseout = null;
            return;
        }

        // Entering a different building first flushes the previous building's pending exit.
        if (BuildingsController.instance.mouseout) GameController.instance.BuildingOut(BuildingsController.instance.mouseout);
        BuildingsController.instance.mouseout = null;

        BuildingsController.instance.mousein = this;
        GameController.instance.BuildingIn(this);

        if (uistatus && StatusIcon && CurrentStatus != StatusIconType.none)
            StartCoroutine_Auto(StatusIconIn());
    }

    public virtual void BuildingOut(GameObject ob)
    {
        BuildingsController.instance.mouseout = this;
        StartCoroutine_Auto(_BuildingOut(ob));
    }

    public virtual IEnumerator _BuildingOut(GameObject ob)
    {
        yield return null;
        // A cancelled or replaced pending exit is left alone.
        if (BuildingsController.instance.mouseout != this) yield break;

        if (BuildingsController.instance.mousein == this) BuildingsController.instance.mousein = null;
        BuildingsController.instance.mouseout = null;
        GameController.instance.BuildingOut(this);
    }

    public virtual string GetUnitSprite()
    {
        string sprite = workerSprite;
        // Soldier and doctor levels both use the soldier tag; any other unit type keeps the worker
        // tag.
        UnitType building_unit = building.LevelParams[Level].Unit;
        if (building_unit == UnitType.worker)
        {
        }
        else if (building_unit == UnitType.soldier)
            sprite = soldierSprite;
        else if (building_unit == UnitType.doctor)
            sprite = soldierSprite;
        return sprite;
    }

    public virtual string GetInfoHeader()
    {
        return building.Name + "_header";
    }

    public virtual string GetInfoDesc()
    {
        // For example, a building named "mill" at level 2 gives the key "mill_level2".
        return building.Name + "_level" + Level;
    }

    public virtual string GetInfoDescValue(string val)
    {
        ItemParam itemParam = null;
        switch (val)
        {
            case "%cost":
                // While burning, the cost is a fixed six-entry resource array. Otherwise the first
                // exchange's Take is shown, and the level's Cost only when it has no exchanges.
                return Fire ? iUI.instance.ResourcesToString(new int[] {0, 0, 0, 20, 0, 20}) : building.LevelParams[Level].ExchangeResources.Length <= 0
                    ? iUI.instance.ResourcesToString(building.LevelParams[Level].Cost)
                    : iUI.instance.ResourcesToString(building.LevelParams[Level].ExchangeResources[0].Take);
            case "%give":
                return building.LevelParams[Level].ExchangeResources.Length <= 0
                    ? iUI.instance.ResourcesToString(building.LevelParams[Level].Give)
                    : iUI.instance.ResourcesToString(building.LevelParams[Level].ExchangeResources[0].Give);
            case "%item":
                return ("!" + building.LevelParams[Level].Item);
            case "%itemNeed":
                itemParam = Inventory.instance.GetItemParam(building.LevelParams[Level].ItemNeed);
                // Null when the level needs no item, which makes GetInfo drop the text before this
                // token; with a positive count the id gets a count prefix, e.g. 3 and "x" give
                // "3!x".
                return building.LevelParams[Level].ItemNeed == string.Empty
                    ? null
                    : (itemParam.count <= 0 ? string.Empty : itemParam.count + "!") + itemParam.id;
            case "%itemGive":
                return "!" + new ItemParam(selectedItem.Name).id;
            case "%itemCost":
                return selectedItem.CostType == 0
                    ? iUI.instance.ResourcesToString(selectedItem.Cost)
                    : "!" + new ItemParam(selectedItem.CostItem).id;
            case "%itemCount":
                return new ItemParam(building.LevelParams[Level].ItemNeed).count.ToString();
            case "%workers":
                return workerSprite;
            case "%soldiers":
                return soldierSprite;
            case "%doctors":
                return soldierSprite;
            default:
                // An unknown token logs and is shown as "?".
                Debug.Log("Неизвестный параметр: " + val);
                return "?";
        }
    }

    public virtual string[] GetButtonInfo(Transform button)
    {
        return GetInfo();
    }

    public virtual string[] GetInfo()
    {
        // A key that the localizer reports as "BAD KEY" falls back: the header to the config name,
        // the description to a text built from the level's accessibility, delete flag and cost.
        string header = LanguageManager_js.GetText(GetInfoHeader());
        string desc = GetInfoDesc() == string.Empty
            ? string.Empty
            : LanguageManager_js.GetText(GetInfoDesc());
        if (header == "BAD KEY") header = building.Name;

        if (desc == "BAD KEY")
            if (!building.LevelParams[Level].Accessible)
                desc = LanguageManager_js.GetText("UI.notaccessible");
            else if (building.LevelParams[Level].Delete)
                if (RuntimeServices.EqualityOperator(building.LevelParams[Level].Cost, new int[] {0, 0, 0, 0, 0, 0}))
                    desc = string.Empty;
                else
                    desc = "delete: %cost";
            else
                desc = "upgrade: %cost";
        else if (building.LevelParams[Level].GiveItems != null &&
                 building.LevelParams[Level].GiveItems.Length > 0 && selectedItem != null)
        {
            // A found description gains a give-item line chosen by the selected item's cost type,
            // but only when the level has give items and one is selected.
            if (selectedItem.CostType == 0)
                desc += " " + Environment.NewLine + LanguageManager_js.GetText("GiveItem1");
            else
                desc += " " + Environment.NewLine + LanguageManager_js.GetText("GiveItem2");
        }
        else if (RuntimeServices.EqualityOperator(building.LevelParams[Level].GiveItems, null))
            desc = string.Empty;

        // Each {KEY} is replaced by its localized text, and the search is redone after every
        // replacement, so keys inside substituted text are resolved as well. For example, "Build
        // {WOOD}" becomes "Build " followed by the text for WOOD.
        var words = Regex.Match(desc, @"(?<=\{).+?(?=\})");
        while (words.Value != string.Empty)
        {
            desc = Regex.Replace(desc, @"(\{)" + words.Value + @"(\})",
                LanguageManager_js.GetText(words.Value));
            words = Regex.Match(desc, @"(?<=\{).+?(?=\})");
        }

        // While burning, the whole description becomes the fire text after the brace pass, so only
        // its % tokens are expanded.
        if (Fire) desc = LanguageManager_js.GetText("BuildingFire");

        // A token is % followed by non-space characters, e.g. "%cost" in "upgrade: %cost".
        var param = Regex.Match(desc, @"%[^ ]+");
        while (param.Value != string.Empty)
        {
            string text = GetInfoDescValue(param.Value);
            // A null value drops all text up to and including the token, and Replace with null
            // removes any further copies: "need: %itemNeed more" becomes " more", trimmed to
            // "more".
            if (text == null) desc = (desc.Substring(desc.IndexOf(param.Value) + param.Value.Length));
            desc = desc.Replace(param.Value,
                text);
            param = Regex.Match(desc, @"%[^ ]+");
        }

        desc = desc.Trim();

        desc = iUI.instance.ReplaceImageInText(desc);
        // Adds a requirement line with the count of work points, or of fire points while burning,
        // and the unit sprite tag.
        WorkPoint[] workers = !Fire ? building.LevelParams[Level].WorkPoints : building.LevelParams[Level].FirePoints;
        if (workers.Length > 0)
        {
            desc +=
                (Environment.NewLine + LanguageManager_js.GetText("REQUIRE") + ": " + workers.Length +
                 GetUnitSprite());
        }

        return new string[] { header, desc };
    }

    /// <summary>
    /// Short form of GetInfo: it keeps only the text from "{GEN}" on, adds no give-item line,
    /// applies no fire text and no trim, and simply removes tokens whose value is null.
    /// </summary>
    public virtual string[] GetInfoShort()
    {
        string header = LanguageManager_js.GetText(GetInfoHeader());
        string desc = GetInfoDesc() == string.Empty
            ? string.Empty
            : LanguageManager_js.GetText(GetInfoDesc());

        if (desc.IndexOf("{GEN}") > -1)
            desc = desc.Substring(desc.IndexOf("{GEN}"));

        if (header == "BAD KEY") header = building.Name;

        if (desc == "BAD KEY")
            if (!building.LevelParams[Level].Accessible)
                desc = LanguageManager_js.GetText("UI.notaccessible");
            else if (building.LevelParams[Level].Delete)
                if (RuntimeServices.EqualityOperator(building.LevelParams[Level].Cost, new int[] {0, 0, 0, 0, 0, 0}))
                    desc = string.Empty;
                else
                    desc = "delete: %cost";
            else
                desc = "upgrade: %cost";

        var words = Regex.Match(desc, @"(?<=\{).+?(?=\})");
        while (words.Value != string.Empty)
        {
            desc = Regex.Replace(desc, @"(\{)" + words.Value + @"(\})",
                LanguageManager_js.GetText(words.Value));
            words = Regex.Match(desc, @"(?<=\{).+?(?=\})");
        }

        var param = Regex.Match(desc, @"%[^ ]+");
        while (param.Value != string.Empty)
        {
            desc = desc.Replace(param.Value,
                GetInfoDescValue(param.Value));
            param = Regex.Match(desc, @"%[^ ]+");
        }

        desc = iUI.instance.ReplaceImageInText(desc);
        WorkPoint[] workers = !Fire ? building.LevelParams[Level].WorkPoints : building.LevelParams[Level].FirePoints;

        if (workers.Length > 0)
        {
            desc +=
                (Environment.NewLine + LanguageManager_js.GetText("REQUIRE") + ": " + workers.Length +
                 GetUnitSprite());
        }

        return new string[] { header, desc };
    }

    /// <summary>
    /// Доступен ли данный уровень - по настройкам здания
    /// </summary>
    public virtual bool isAccessible
    {
        // True when the config marks the level accessible and either a cap is set and Level is
        // below it, or there is no cap and Level is below Levels. Cap 2 at level 2 gives false; no
        // cap, 4 levels, level 3 gives true.
        get
        {
            bool r = building.LevelParams[Level].Accessible;
            if (r)
            {
                r = LevelMax >= 0;
                if (r)
                {
                    r = Level < LevelMax;
                }

                if (!r)
                {
                    r = LevelMax == -1;
                    if (r)
                    {
                        r = Level < Levels;
                    }
                }
            }

            return r;
        }
    }

    public virtual UnitType Unit
    {
        // While burning, the required unit type comes from FireController instead of the level
        // config.
        get { return !Fire ? building.LevelParams[Level].Unit : FireController.instance.Fireman(this); }
    }

    public virtual int[] Cost
    {
        get
        {
            // Not burning, the cost is picked in this order: a selected item with cost type 0,
            // then the selected building's current level cost, then the selected resource's Take,
            // then the first exchange's Take or the level's Cost. Burning gives the fixed
            // six-entry array.
            return !Fire
                ? ((selectedItem != null && selectedItem.CostType == 0)
                    ? selectedItem.Cost
                    : (selectedBuilding
                        ? selectedBuilding.building.LevelParams[selectedBuilding.Level].Cost
                        : (selectedResource != null ? selectedResource.Take : (building.LevelParams[Level].ExchangeResources.Length <= 0 ? building.LevelParams[Level].Cost : building.LevelParams[Level].ExchangeResources[0].Take))))
                : new int[] {0, 0, 0, 20, 0, 20};
        }
    }

    public virtual int[] Give
    {
        get
        {
            // A selected resource wins over the first exchange, which wins over the level's plain
            // Give; Give2 always reads the plain value.
            int[] select = building.LevelParams[Level].Give;
            if (selectedResource != null)
                select = selectedResource.Give;
            else if (building.LevelParams[Level].ExchangeResources.Length > 0)
                select = building.LevelParams[Level].ExchangeResources[0].Give;

            return select;
        }
    }

    public virtual int[] Give2
    {
        get { return building.LevelParams[Level].Give; }
    }

    public virtual bool SetAttribute(string k, string v)
    {
        return false;
    }

    public virtual Dictionary<string, string> GetAttributes()
    {
        return null;
    }

    public virtual void UnitIn(Unit u)
    {
    }

    public virtual void UnitOut(Unit u)
    {
    }
    public virtual bool ShowUI
    {
        get { return ownui && ownuishown; }
        set
        {
            if (!ownui) return;
            // Every Animator under the own UI gets its scale reset to one, and when showing, its
            // button state is refreshed.
            for (int i = 0,
                     count = ownui.GetComponentsInChildren(typeof (Animator), true).Length; i < count; i++)
            {
                (ownui.GetComponentsInChildren(typeof (Animator), true).GetValue(i) as Animator).transform.localScale = Vector3.one;
                if (value)
                    UpdateButtonState((ownui.GetComponentsInChildren(typeof (Animator), true).GetValue(i) as Animator).gameObject);
            }

            ownui.gameObject.SetActive(value);
            ownuishown = value;
            // Registered with BuildingsController as the open UI while shown.
            BuildingsController.instance.OwnUI = !ownuishown ? null : this;

            // While shown, the UI sits under the interface root at the InfoPanel's sibling index,
            // so it is no longer a child of the building; OnDestroy removes it in that state for
            // this reason.
            ownui.transform.SetParent(!ownuishown ? transform : iUI.instance.root);
            ownui.transform.SetSiblingIndex(iUI.instance.InfoPanel.GetSiblingIndex());

            InfoPanel.inst.Hide();
        }
    }

    public virtual void UpdateButtonState(GameObject button)
    {
    }

    public virtual void CloudHide(Unit u)
    {
        // Clears the Message flag in this building's loaded level config, which SetupMessage
        // reads.
        building.LevelParams[Level].Message = false;
    }

    public virtual void UnitReached(Unit unit)
    {
        if (building.LevelParams[Level].Message) CloudHide(unit);

        // b counts work points whose awaited unit is a Worker or Soldier still in Run state.
        int b = 0;
        WorkPoint[] workers = !Fire ? building.LevelParams[Level].WorkPoints : building.LevelParams[Level].FirePoints;
        if (workers.Length > 0)
            for (int x = 0,
                     count = workers.Length; x < count; x++)
            {
                Worker worker = workers[x].WaitingFor as Worker;
                Soldier soldier = workers[x].WaitingFor as Soldier;
                if (worker && worker.CurrentState == Worker.State.Run) b++;
                if (soldier && soldier.CurrentState == Soldier.State.Run) b++;
            }

        if (!Fire)
        {
            // Items are spent when there are no work points, or when all but one awaited unit are
            // still running. For example, with 3 points and 2 running, the need item and any
            // item-cost of the selection are removed. This happens only when not burning.
            if (workers.Length == 0 || b == workers.Length - 1)
            {
                string need = building.LevelParams[Level].ItemNeed;
                if (!string.IsNullOrEmpty(need))
                    Inventory.instance.Del(need);

                if (selectedItem != null && selectedItem.CostType == 1)
                    Inventory.instance.Del(selectedItem.CostItem);
            }
        }

        GameController.instance.UpdateGameState(GameState.unitreached, new MonoBehaviour[] {unit, this});
    }

    public virtual bool UnitStartWork(Unit unit)
    {
        EventAutoAnim(AutoAnimEventType.unitStartWork);
        return true;
    }

    public virtual void UnitStopWork(Unit unit)
    {
        WaitingFor = null;

        WorkPoint[] workPoint = !Fire ? building.LevelParams[Level].WorkPoints : building.LevelParams[Level].FirePoints;
        if (workPoint.Length > 0)
        {
            // d counts work points that are free, and this unit's point is freed on the way.
            // Completion goes on only when every point is free: with 3 points and one other unit
            // still awaited, d is 2 and the method returns.
            int d = 0;
            for (int x = 0,
                     count = workPoint.Length; x < count; x++)
                if (workPoint[x].WaitingFor == null) d++;
                else if (workPoint[x].WaitingFor == unit)
                {
                    workPoint[x].WaitingFor = null;
                    d++;
                }

            if (d < workPoint.Length) return;
        }

        // A burning building finishes by putting out the fire, with no rewards or level change.
        if (Fire) FireController.instance.StopFire(this);
        else
        {
            EventAutoAnim(AutoAnimEventType.unitStopWork);

            if (selectedItem != null)
            {
                ItemParam itemParam = Inventory.instance.GetItemParam(selectedItem.Name);
                // The selected item flies as many times as its count, and at least once; the
                // level's give list still holding items after removal ends the method early,
                // skipping rewards and the level step.
                for (int j = 0; j < (itemParam.count <= 0 ? 1 : itemParam.count); j++)
                    UIAnim.instance.ItemFly(selectedItem.Name, this);
                building.LevelParams[Level].DelGiveItem(selectedItem);
                selectedItem = null;
                if (building.LevelParams[Level].GiveItems != null) return;
            }

            if (!RuntimeServices.EqualityOperator(building.LevelParams[Level].Drop, new int[] {0, 0, 0, 0, 0, 0}))
                UIAnim.instance.ResourceFly(building.LevelParams[Level].Drop, this);

            if (!string.IsNullOrEmpty(building.LevelParams[Level].Item))
                UIAnim.instance.ItemFly(building.LevelParams[Level].Item, this);

            foreach (GiveSecretItem secretItem in building.LevelParams[Level].GiveSecretItems)
            {
                iUI.instance.ShowCeItemsPanel(iUI.CeItemsPanelType.secretitem, 0);
                windowSecretItem.instance.Show(secretItem.Name);
            }

            // Give is read before selectedResource is cleared, so a selected exchange's output is
            // what flies.
            if (Give.Length == 6 && Give[5] > 0)
                UIAnim.instance.ResourceFly(Give, this, true, 10);
            selectedResource = null;

            if (building.LevelParams[Level].Delete)
            {
                // A zero-time delete plays the pickup sound when it yields an item or resources,
                // and the blocker-removal cue otherwise; objects with a MoveComponent are removed
                // through DelMove.
                if (building.LevelParams[Level].Time == 0)
                    if (!string.IsNullOrEmpty(building.LevelParams[Level].Item) ||
                        !RuntimeServices.EqualityOperator(building.LevelParams[Level].Give,
                            new int[] {0, 0, 0, 0, 0, 0}))
                        CallSound.ResourcePickup();
                    else
                        bgMusic.inst.playforce("end_blocker_remove");

                MoveComponent move_r = gameObject.GetComponent(typeof (MoveComponent)) as MoveComponent;

                if (move_r)
                    BuildingsController.instance.DelMove(this, move_r);
                else
                    BuildingsController.instance.Del(this, true);
            }
            else
            {
                // Non-delete levels go up one through the Level setter, which clamps, fades and
                // refreshes the message.
                Level = Level + 1;
                GameController.instance.UpdateGameState(GameState.buildingupgrade, new BuildingComponent[] {this});
            }

            GameController.instance.UpdateGameState(GameState.unitfinished, new MonoBehaviour[] {unit, this});
        }
    }

    public virtual ReachableType GetReachable()
    {
        return ReachableType.reachable;
    }
    public virtual ReachableType GetForceReachable()
    {
        return ReachableType.undefined;
    }

    public virtual void LateInit()
    {
        // Reapplies placement and depth now that the skin, colliders and config are in place.
        Pos = _pos;
        SetupMessage();
    }

    public virtual void UpdateCloud()
    {
        // Counts down by frame time; at zero or below it resets to the cloud's Period and shows
        // the cloud, so a period of 5 shows it about every 5 seconds.
        if (_cloudTimer > 0)
            _cloudTimer -= Time.deltaTime;
        else
        {
            _cloudTimer = building.LevelParams[Level].cloud.Period;
            iUI.instance.ShowCloud(this, false);
        }
    }

    public virtual void DisableCloud()
    {
        iUI.instance.CloseCloud(this);
        building.LevelParams[Level].cloud = null;
    }

    public virtual void OnDestroy()
    {
        UnitsController.instance.DelUnits(this);

        // A shown UI has been reparented to the interface root, so it would outlive the building
        // unless destroyed here.
        if (ownui && ownuishown)
            Destroy(ownui.gameObject);
    }

    public virtual void OnEditorEnable()
    {
        if (inv) inv.gameObject.active = true;
    }

    public virtual void OnEditorDisable()
    {
        if (inv) inv.gameObject.active = false;
    }

    public virtual void SetupMessage()
    {
        // Adds or removes this building's message based on the current level's Message flag.
        if (building.LevelParams[Level].Message)
            UIAnim.instance.MessageAdd(this);
        else
            UIAnim.instance.MessageDel(this);
    }

    public virtual void UpdateMessage()
    {
        UIAnim.instance.MessageUpdate(this);
    }

    public virtual void MessagePos(Vector2 value)
    {
        // The Vector2 value becomes a position with z 0, and z is then forced to -10.
        transform.FindChild("!Message").localPosition = Vector2.zero + value;

        Vector3 messagePos = transform.FindChild("!Message").localPosition;
        messagePos.z = -10;
        transform.FindChild("!Message").localPosition = messagePos;
    }

    public virtual void CreateStatusIcons()
    {
        // Reuses an existing "UIStatus" holder or creates one at UIStatusPos; the icon itself is
        // made only if BuildingsController allows one for this building.
        uistatus = transform.FindChild("UIStatus");
        if (!uistatus)
        {
            uistatus = new GameObject("UIStatus").transform;
            uistatus.SetParent(transform);
            uistatus.localPosition = UIStatusPos;
        }

        if (!BuildingsController.instance.IsStatusIcon(this)) return;

        Transform uitem = (UnityEngine.Object.Instantiate(Res.instance.prefabStatusIcon) as GameObject).transform;
        uitem.SetParent(uistatus);
        uitem.localPosition = Vector3.zero;

        _statusIcon = uitem;
        _statusBlink =
            uitem.FindChild("blink").GetComponent(typeof (UnityEngine.UI.Image)) as
                UnityEngine.UI.Image;
        UpdateStatusIcon();
        StatusIcon.gameObject.SetActive(CurrentStatus != StatusIconType.none);
        // Each created icon gets its own blink loop, which also handles later showing and hiding.
        StartCoroutine_Auto(StatusBlink());
    }

    public virtual Transform StatusIcon
    {
        get { return _statusIcon; }
    }

    public virtual StatusIconType CurrentStatus
    {
        get { return _currentStatus; }
        set
        {
            _currentStatus = value;

            // Setting none keeps the old sprite; StatusBlink hides the icon instead.
            if (_currentStatus == StatusIconType.none) return;

            UnityEngine.UI.Image img =                 StatusIcon.FindChild("img").GetComponent(typeof(UnityEngine.UI.Image)) as UnityEngine.UI.Image;
            img.sprite = Res.instance.GetStatusIcon(_currentStatus);
            img.SetNativeSize();
        }
    }

    public virtual bool UpdateStatusIcon()
    {
        var newStatus = StatusIconType.none;
        // No icon while a unit is awaited; fire wins next, then the happy check. The remaining
        // icons need IsEnaughResources to report true for Cost: exchange, build at level 0, or
        // upgrade when below the cap (or below the last level with no cap) and accessible. With 4
        // levels and no cap, level 2 gives upgrade and level 3 gives none.
        if (!WaitingFor)
        {
            if (Fire)
                newStatus = StatusIconType.fire;
            else
            {
                bool needResources = iUI.instance.IsEnaughResources(Cost);

                // Give[5] above 0 is checked first.
                if (Give[5] > 0)
                    newStatus = StatusIconType.happy;
                else if (needResources)
                    if (building.LevelParams[Level].ExchangeResources.Length > 0) // Для популяции
                        newStatus = StatusIconType.exchange;
                    else if (Level == 0)
                        newStatus = StatusIconType.build;
                    else if (Level > 0)
                        if ((LevelMax == -1 && Level < Levels - 1) || Level < LevelMax)
                            if (building.LevelParams[Level].Accessible)
                                newStatus = StatusIconType.upgrade;
            }
        }

        if (CurrentStatus != newStatus)
            CurrentStatus = newStatus;
     
        return false;
    }

    public virtual IEnumerator StatusIconIn()
    {
        Animator an = (StatusIcon.GetComponent(typeof (Animator)) as Animator);
        an.ResetTrigger("Normal");
        an.SetTrigger("Highlighted");
        // The icon stays highlighted until the pointer leaves, and returns to Normal only if it is
        // still visible and no unit is awaited.
        while (BuildingsController.instance.mousein == this)
            yield return null;

        if (StatusIcon.gameObject.activeSelf && !WaitingFor)
        {
            an.ResetTrigger("Highlighted");
            an.SetTrigger("Normal");
        }
    }

    public virtual IEnumerator StatusIconHide()
    {
        if (!StatusIcon.gameObject.activeSelf)
        {
            MonoBehaviour.print("?");
            yield break;
        }

        StatusHiding = true;
        Animator an = (StatusIcon.GetComponent(typeof (Animator)) as Animator);
        // Waits at least two frames, then until the animator is out of transition and in the
        // "Hide" state, before resetting scale and switching the icon off.
        an.SetTrigger("Hide");

        yield return null;
        while (true)
        {
            yield return null;
            if (!an.IsInTransition(0))
                if (an.GetCurrentAnimatorStateInfo(0).IsName("Hide"))
                    break;
        }

        StatusIcon.localScale = Vector3.one;

        if (!StatusIcon.gameObject.activeSelf)
        {
            MonoBehaviour.print("--");
            yield break;
        }

        an.SetTrigger("Normal");
        StatusIcon.gameObject.SetActive(false);
        StatusHiding = false;
    }

    public virtual IEnumerator StatusIconShow()
    {
        StatusIconAnim = 1;
        float tmr = 0;
        // Runs for about a third of a second because the timer gains three times the frame time.
        // The scale overshoots: at tmr 0.5 the start value is half scale times 3, i.e. 1.5 of the
        // end, and the half-way lerp gives 1.25; alpha follows tmr. The Animator is disabled so it
        // cannot override the scale.
        Vector3 startScale = StatusIcon.localScale/2;
        Vector3 endScale = StatusIcon.localScale;

        CanvasGroup spr = (StatusIcon.GetComponent(typeof (CanvasGroup)) as CanvasGroup);
        Animator anim = StatusIcon.GetComponent(typeof(Animator)) as Animator;

        anim.enabled = false;
        while (!(tmr >= 1) && StatusIcon.gameObject.activeSelf)
        {
            tmr += Time.deltaTime*3;
            StatusIcon.localScale = Vector3.Lerp(startScale*(1 + Mathf.Sin(tmr*Mathf.PI)*2), endScale, tmr);
            spr.alpha = (tmr);
            yield return null;
        }

        StatusIcon.localScale = endScale;
        anim.enabled = true;
        StatusIconAnim = 0;
    }

    public virtual IEnumerator StatusBlink()
    {
        while (GameController.instance.gamePaused)
            yield return null;


        float tmr = 0;
        // A random delay of up to 2 seconds offsets each icon's blink cycle.
        yield return new WaitForSeconds(Random.value*2);
        while (true)
        {
            if (StatusIcon.gameObject.activeSelf)
            {
                // The cycle lasts 3 seconds: in the first second the blink alpha follows half a
                // sine and peaks at 0.5 at 0.5 s, then it stays 0. The timer runs only while the
                // icon is visible.
                if (!(tmr >= 1))
                {
                    Color c = _statusBlink.color;
                    c.a = Mathf.Sin(tmr*Mathf.PI)*0.5f;
                    _statusBlink.color = c;
                }
                else if (_statusBlink.color.a != 0)
                {
                    Color c = _statusBlink.color;
                    c.a = 0;
                    _statusBlink.color = c;
                }

                tmr += Time.deltaTime;
                if (!(tmr <= 3)) tmr = 0;
            }

            // An awaited unit hides a visible icon; otherwise a non-none status shows a hidden
            // icon, and a none status hides a visible one unless a hide is already running.
            if (WaitingFor)
            {
                if (!StatusHiding && StatusIcon.gameObject.activeSelf)
                    StartCoroutine_Auto(StatusIconHide());
            }
            else if (CurrentStatus != StatusIconType.none && !StatusIcon.gameObject.activeSelf)
            {
                StatusIcon.gameObject.SetActive(true);
                StartCoroutine_Auto(StatusIconShow());
            }
            else if (CurrentStatus == StatusIconType.none && StatusIcon.gameObject.activeSelf && !StatusHiding)
                StartCoroutine_Auto(StatusIconHide());


            yield return null;
        }
    }

    public virtual void onPauseChange(bool pause)
    {
    }
}
