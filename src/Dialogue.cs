/*
 * Loads named speeches from a per-language XML file and plays them as a dialogue overlay: a text
 * frame with two avatar slots, left (avatar1) and right (avatar2). LoadXml fills Speeches, and
 * Show then picks a speech by name, swaps in or re-highlights the speaker's avatar and prints the
 * first phrase. Next steps through the phrases and, at the end, reports to GameController and
 * either chains into the speech named by next or closes. Skip walks the rest of that chain at
 * once. The fade coroutines toggle _show, which gates Next, and they reset the shared avatar state
 * when the frame closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

/// <summary>
/// Handles cinematic dialogues using XML
/// </summary>
[Serializable]
public class Dialogue : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last Dialogue to wake is the one reached through instance.
    /// </summary>
    [NonSerialized]
    public static Dialogue instance;
    /// <summary>
    /// Filled by LoadXml and searched by name in Show and Skip; each LoadXml call appends, so
    /// loading twice leaves every speech listed twice.
    /// </summary>
    public List<Speech> Speeches = new List<Speech>();
    /// <summary>
    /// Index of the next phrase Next will print, not of the one on screen.
    /// </summary>
    private int _currentPhrase;
    private Speech _currentSpeech;
    private Transform _bg;
    private Text _text;
    private bool direction;
    private int AvatarPos;
    private bool hlavatars;
    private bool _show;
    private int _animavain;

    /// <summary>
    /// Persona last shown in each slot; Show reloads a slot's avatar only when the persona differs,
    /// and AnimClose resets both so the next dialogue always loads fresh.
    /// </summary>
    private string avatar1_prevName = string.Empty;
    private string avatar2_prevName = string.Empty;

    private tk2dCamera camera_dialogue1;
    private tk2dCamera camera_dialogue2;

    public void Awake()
    {
        instance = this;
        _bg = transform.FindChild("root");
        _text = _bg.FindChild("frame/text").GetComponent(typeof(Text)) as Text;

        // Both cameras are found under clickManager.instance, so that instance must already exist
        // when this Awake runs.
        camera_dialogue1 = (clickManager.instance.transform.FindChild("cam_dialogue1").GetComponent(typeof(tk2dCamera)) as tk2dCamera);
        camera_dialogue2 = (clickManager.instance.transform.FindChild("cam_dialogue2").GetComponent(typeof(tk2dCamera)) as tk2dCamera);
    }

    /// <summary>
    /// FOR LOCALIZATION PURPOSE WE NEED TO ADD TEXTS IN UI
    /// </summary>
    public void Start()
    {
        _show = false;

        // The true argument includes inactive children, so hidden texts under "up" are translated
        // too; each text's current content is used as the lookup key.
        Component[] _textsInUI = transform.FindChild("up").GetComponentsInChildren(typeof(Text), true);
        for (int i = 0, I = _textsInUI.Length; i < I; i++)
        {
            Text text = _textsInUI[i] as Text;
            text.text = LanguageManager_js.GetText(text.text);
        }
    }

    public IEnumerator LoadXml(Language_js lng)
    {
        XmlDocument xml = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities named in the file.
        xml.XmlResolver = null;
        var filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Dialogues_" + lng + ".xml");
        string result = string.Empty;
        // When the streaming-assets path is a URL it cannot be read as a file, so it is fetched
        // through WWW first and this coroutine must be run with StartCoroutine.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            xml.LoadXml(www.text);
        }
        // The text loaded from the URL above, or else the file, is parsed into speeches.
        {
            try
            {
                UnityScript.Lang.Array s = new UnityScript.Lang.Array();
                // No document was loaded from a URL, so the path is read as a local file.
                if (xml.DocumentElement == null) xml.Load(filePath);
                XmlNode _globalNode = xml.SelectSingleNode("Speeches");
                foreach (XmlNode _speechNodes in _globalNode.SelectNodes("speech"))
                {
                    Speech _speech = new Speech();
                    // GetNamedItem returns null for a missing attribute, so a speech without name,
                    // persona or next throws a NullReferenceException, which the XmlException
                    // handler below does not catch.
                    string _spName = _speechNodes.Attributes.GetNamedItem("name").Value;
                    string _spPers = _speechNodes.Attributes.GetNamedItem("persona").Value;
                    string _spNext = _speechNodes.Attributes.GetNamedItem("next").Value;

                    foreach (XmlNode _phraseNodes in _speechNodes.SelectNodes("phrase"))
                    {
                        // "#n" in a phrase's text marks a line break.
                        s.Add(_phraseNodes.Attributes.GetNamedItem("text").Value.Replace("#n", Environment.NewLine));
                    }

                    // Only "r" puts a speech on the right; a missing pos attribute or any other
                    // value gives left.
                    XmlNode _pos = _speechNodes.Attributes.GetNamedItem("pos");

                    _speech.SetSpeech(
                        _spName,
                        _spPers,
                        (string[])s.ToBuiltin(typeof(string)),
                        _spNext,
                        _pos != null && _pos.Value == "r" ? Speech.Pos.right : Speech.Pos.left
                        );

                    // The same buffer is reused for every speech, so it must be emptied once its
                    // phrases are copied out.
                    s.Clear();
                    Speeches.Add(_speech);
                }
            }
            catch (XmlException xe)
            {
                print(xe);
            }
        }
    }

    public void Clear()
    {
        foreach (Speech sp in Speeches)
        {
            sp.asked = false;
        }
    }

    public void Show(string sp)
    {
        Show(sp, 0, false);
    }

    public void CinemaShow(string sp)
    {
        // Cinematic speeches also clear the active building, hide the UI panel and show the skip
        // button, which AnimClose hides again.
        GameController.instance.activeBuilding = null;
        iUI.instance.HideUIPanel();
        int curLevelNum = 0;
        int numCinematics = 1;
        try
        {
            curLevelNum = UnityBuiltins.parseInt(GameController.instance.LevelName.Substring(8));
            if (curLevelNum < 4)
                numCinematics = 1;
            else if (curLevelNum < 9)
                numCinematics = 2;
            else if (curLevelNum < 17)
                numCinematics = 3;
            else if (curLevelNum < 25)
                numCinematics = 4;
            else if (curLevelNum < 33)
                numCinematics = 5;
            else if (curLevelNum < 41)
                numCinematics = 6;
        }
        catch (Exception)
        {
            numCinematics = 7;
        }

        transform.FindChild("up/btnSkip").active = true;
        Show(sp, 0, true);
    }

    /// <summary>
    /// Shows a speech. From parameter is the index of the first phrase to show.
    /// </summary>
    /// <param name="sp">Name of the speech</param>
    /// <param name="from">Index of the first phrase</param>
    public void Show(string sp, int from, object cinema)
    {
        bool left = false;
        bool right = false;

        // These run before the name lookup, so the cameras and the Image are on even when no
        // speech is shown.
        camera_dialogue1.active = true;
        camera_dialogue2.active = true;
        (GetComponent(typeof(Image)) as Image).enabled = true;

        _bg.FindChild("frame/avatar1").active = true;
        _bg.FindChild("frame/avatar2").active = true;

        Speech _sp = null;
        foreach (Speech s in Speeches)
        {
            if (s.speech == sp)
            {
                _sp = s;
                break;
            }
        }
        if (_sp == null) return;
        if (_sp.count == 0) return;

        StartCoroutine(AnimShow());

        _currentSpeech = _sp;
        // Only non-cinematic shows mark the speech as asked; Skip follows only speeches not yet
        // asked.
        if (!Boo.Lang.Runtime.RuntimeServices.ToBool(cinema))
            _currentSpeech.asked = true;

        GameObject prefab = null;

        if (_currentSpeech.pos == Speech.Pos.left)
        {
            // A new persona in this slot replaces its avatar and fades it in; the same persona
            // keeps the existing avatar, which is picked up for re-highlighting only when its y
            // scale is not exactly 1, that is, after AvaScale has shrunk it.
            if (avatar1_prevName != _currentSpeech.person)
            {
                DelAvatar(_bg.FindChild("frame/avatar1"));
                // Avatars are prefabs named after the persona; if none exists the slot stays empty
                // and prefab stays null.
                prefab = (GameObject)Resources.Load("Art/GUI/Dialogue/Avatars/" + _currentSpeech.person, typeof(GameObject));
                if (prefab)
                {
                    prefab = (GameObject)Instantiate(prefab);
                    prefab.transform.SetParent(_bg.FindChild("frame/avatar1"));
                    peltaviaTools.SetLayerRecursively(prefab, LayerMask.NameToLayer("UI"));
                }
                StartCoroutine(AnimAvaIn(_bg.FindChild("frame/avatar1")));
                avatar1_prevName = _currentSpeech.person;
            }
            else if (_bg.FindChild("frame/avatar1").childCount > 0 && _bg.FindChild("frame/avatar1").GetChild(0).localScale.y != 1)
                prefab = _bg.FindChild("frame/avatar1/avatar").gameObject;
            left = true;
        }
        else
        {
            if (avatar2_prevName != _currentSpeech.person)
            {
                DelAvatar(_bg.FindChild("frame/avatar2"));
                prefab = (GameObject)Resources.Load("Art/GUI/Dialogue/Avatars/" + _currentSpeech.person, typeof(GameObject));
                if (prefab)
                {
                    prefab = (GameObject)Instantiate(prefab);
                    prefab.transform.SetParent(_bg.FindChild("frame/avatar2"));
                    peltaviaTools.SetLayerRecursively(prefab, LayerMask.NameToLayer("UI"));
                }
                StartCoroutine(AnimAvaIn(_bg.FindChild("frame/avatar2")));
                avatar2_prevName = _currentSpeech.person;
            }
            else if (_bg.FindChild("frame/avatar2").childCount > 0 && _bg.FindChild("frame/avatar2").GetChild(0).localScale.y != 1)
            {
                prefab = _bg.FindChild("frame/avatar2/avatar").gameObject;
            }
            right = true;
        }

        // prefab is null when the same speaker is already highlighted or has no avatar, and then
        // no scaling runs.
        if (prefab)
        {
            // Renaming to "avatar" lets the FindChild paths "frame/avatarN/avatar" below and in
            // later calls find this object.
            prefab.name = "avatar";
            SpriteRenderer spr;
            foreach (SpriteRenderer _spr in prefab.GetComponentsInChildren(typeof(SpriteRenderer), true))
            {
                spr = _spr as SpriteRenderer;
                spr.sortingLayerName = "Default";
                spr.sortingOrder = -1;
            }
            prefab.transform.localPosition = Vector3.one;

            Transform prefab1 = _bg.FindChild("frame/avatar1/avatar");
            Transform prefab2 = _bg.FindChild("frame/avatar2/avatar");
            if (prefab1)
            {

                if (left)
                {
                    // The speaking slot grows and brightens, and the other slot shrinks and dims
                    // only if it is at full scale; the right slot passes mirror -1, so its avatar
                    // is flipped on x.
                    StartCoroutine(AvaScale(prefab1, prefab1 == prefab.transform ? true : false, 1));
                    if (prefab2)
                    {
                        if (prefab2.localScale.y == 1)
                            StartCoroutine(AvaScale(prefab2, false, -1));
                    }
                }
            }

            if (prefab2)
            {
                if (right)
                {
                    StartCoroutine(AvaScale(prefab2, prefab2 == prefab.transform ? true : false, -1));
                    if (prefab1)
                    {
                        if (prefab1.localScale.y == 1)
                            StartCoroutine(AvaScale(prefab1, false, 1));
                    }
                }
            }

        }

        AvatarPos++;

        _bg.active = true;
        // Shows phrase from and leaves _currentPhrase one past it, e.g. from = 2 prints phrases[2]
        // and the next Next prints phrases[3]; from must be below count or the index throws.
        _currentPhrase = from;
        _text.text = _currentSpeech.phrases[_currentPhrase];
        _currentPhrase++;
    }

    public void DelAvatar(Transform t)
    {
        // DestroyImmediate is used so the children are gone at once and a new avatar added in the
        // same frame is child 0.
        foreach (Transform _t in t)
        {
            DestroyImmediate(_t.gameObject);
        }
    }

    /// <summary>
    /// Fades one avatar over about 0.2 s (tmr grows by five times the frame time): scale from 0.95
    /// to 1 and grey level from 0.7 to 1 when act is true, the reverse otherwise. At tmr 0.5 with
    /// act true the scale is 0.975 and the colour 0.85; alpha is kept.
    /// </summary>
    public IEnumerator AvaScale(Transform t, bool act, int mirror)
    {
        Component[] sprs = t.GetComponentsInChildren(typeof(SpriteRenderer), true);
        float c = default(float);
        float tmr = 0;
        while (tmr < 1)
        {
            tmr += Time.deltaTime * 5f;
            // The avatar may be destroyed mid-animation by DelAvatar, so the loop stops instead of
            // touching a dead Transform.
            if (!t) yield break;
            t.localScale = Vector3.one * Mathf.Lerp(act ? 0.95f : 1, act ? 1 : 0.95f, tmr);
            // mirror multiplies only x, so -1 leaves the avatar flipped horizontally while keeping
            // the lerped size.
            t.localScale = new Vector3(t.localScale.x * mirror, t.localScale.y, t.localScale.z);
            c = Mathf.Lerp(act ? 0.7f : 1, act ? 1 : 0.7f, tmr);

            foreach (SpriteRenderer s in sprs)
                s.color = new Color(c, c, c, s.color.a);

            yield return null;
        }
    }

    public IEnumerator AnimAvaIn(Transform t)
    {
        peltaviaTools.Lock(true);
        // The slot's avatar is shown through the raw image rt1 or rt2, which is faded in over
        // about 0.5 s.
        RawImage spr = _bg.FindChild("frame/avatars_rt/rt" + (t.name == "avatar1" ? 1 : 2)).GetComponent(typeof(RawImage)) as RawImage;
        // The y scale is the constant divided by the screen's width/height ratio, so it shrinks as
        // the screen gets wider.
        spr.transform.localScale = new Vector3(spr.transform.localScale.x, 1.7786459f / (UnityBuiltins.parseFloat(Screen.width) / UnityBuiltins.parseFloat(Screen.height)), spr.transform.localScale.z);
        int pos = t.name == "avatar1" ? -1 : 1;

        float tmr = 0;
        while (tmr < 1)
        {
            tmr += Time.deltaTime * 2f;
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, tmr);
            yield return null;
        }

        // The avatar can be removed during the fade, so its UI layer is reapplied only if it still
        // exists.
        if (t)
        {
            if (t.childCount > 0)
                peltaviaTools.SetLayerRecursively(t.GetChild(0).gameObject, LayerMask.NameToLayer("UI"));
        }
        peltaviaTools.Lock(false);
    }

    public IEnumerator AnimShow()
    {
        // Returns at once if the frame is already visible, so repeated Show calls within one open
        // dialogue do not fade it in again.
        if (_show) yield break;
        peltaviaTools.Lock(true);
        Transform frame = transform.FindChild("root/frame");
        frame.active = true;
        CanvasGroup frames = frame.GetComponent(typeof(CanvasGroup)) as CanvasGroup;
        float tmr = 0;
        while (tmr < 1)
        {
            tmr += Time.deltaTime * 2f;
            frames.alpha = Mathf.Lerp(0, 1, tmr);
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(0, 1, tmr));
            yield return null;
        }
        // Set only after the fade ends, so Next ignores input until the frame is fully visible.
        _show = true;
        peltaviaTools.Lock(false);
    }

    /// <summary>
    /// Next phrase or speech
    /// </summary>
    public void Next()
    {
        if (!_show) return;
        if (_animavain != 0) return;
        if (_currentPhrase < _currentSpeech.count)
        {
            // Post-increment prints the pending phrase and advances the index in one step.
            _text.text = _currentSpeech.phrases[_currentPhrase++];
        }
        else
        {
            // GameController gets the finished speech's name and its next name, here and in Skip,
            // for every speech that ends.
            string[] _cinematicNexts = new string[] { _currentSpeech.speech, _currentSpeech.next };
            GameController.instance.UpdateGameState(GameState.dialogevent, _cinematicNexts);

            // A chained speech is opened with CinemaShow, so it is not marked as asked and shows
            // the skip button.
            if (_currentSpeech.next != string.Empty)
                CinemaShow(_currentSpeech.next);
            else
                Close();
        }
    }

    public void Skip()
    {
        string[] _cinematicNexts = new string[] { _currentSpeech.speech, _currentSpeech.next };
        GameController.instance.UpdateGameState(GameState.dialogevent, _cinematicNexts);
        // The chain stops at an empty next, an unknown name, a speech with no phrases or one
        // already asked; marking each visited speech as asked also ends a chain that loops back on
        // itself.
        while (_currentSpeech.next != string.Empty)
        {
            Speech _sp = null;
            foreach (Speech s in Speeches)
            {
                if (s.speech == _currentSpeech.next && !s.asked)
                {
                    _sp = s;
                    break;
                }
            }

            if (_sp != null && _sp.count > 0)
            {
                _currentSpeech = _sp;
                _currentSpeech.asked = true;
                _cinematicNexts = new string[] { _currentSpeech.speech, _currentSpeech.next };
                GameController.instance.UpdateGameState(GameState.dialogevent, _cinematicNexts);
            }
            else
            {
                break;
            }
        }
        Close();
    }

    /// <summary>
    /// Hides at once without fading; avatars, previous persona names, cameras and the skip button
    /// are left as they are.
    /// </summary>
    public void FastClose()
    {
        _bg.active = false;
        _show = false;
        AvatarPos = 0;
        _bg.FindChild("frame/avatar1").active = false;
        _bg.FindChild("frame/avatar2").active = false;
    }

    public void Close()
    {
        StartCoroutine(AnimClose());
    }

    public IEnumerator AnimClose()
    {
        transform.FindChild("up/btnSkip").active = false;
        Transform frame = transform.FindChild("root/frame");
        CanvasGroup frames = frame.GetComponent(typeof(CanvasGroup)) as CanvasGroup;
        RawImage image_rt1 = frame.FindChild("avatars_rt/rt1").GetComponent(typeof(RawImage)) as RawImage;
        RawImage image_rt2 = frame.FindChild("avatars_rt/rt2").GetComponent(typeof(RawImage)) as RawImage;
        float tmr = 0;
        GameObject avatar1 = null;
        GameObject avatar2 = null;
        // Avatars are read before the fade because DelAvatar removes them afterwards.
        if (_bg.FindChild("frame/avatar1").childCount > 0)
            avatar1 = _bg.FindChild("frame/avatar1").GetChild(0).gameObject;
        if (_bg.FindChild("frame/avatar2").childCount > 0)
            avatar2 = _bg.FindChild("frame/avatar2").GetChild(0).gameObject;

        // Avatars move to the "Dialogue" layer for the fade-out; AnimAvaIn moves them back to UI.
        if (avatar1)
            peltaviaTools.SetLayerRecursively(avatar1, LayerMask.NameToLayer("Dialogue"));
        if (avatar2)
            peltaviaTools.SetLayerRecursively(avatar2, LayerMask.NameToLayer("Dialogue"));


        while (tmr < 1)
        {
            // Same half-second fade as AnimShow, run in reverse on the frame, both avatar images
            // and the text.
            tmr += Time.deltaTime * 2f;
            frames.alpha = Mathf.Lerp(1, 0, tmr);
            image_rt1.color = new Color(image_rt1.color.r, image_rt1.color.g, image_rt1.color.b, Mathf.Lerp(1, 0, tmr));
            image_rt2.color = new Color(image_rt2.color.r, image_rt2.color.g, image_rt2.color.b, Mathf.Lerp(1, 0, tmr));
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(1, 0, tmr));
            yield return null;
        }
        frame.active = false;
        _bg.active = false;
        AvatarPos = 0;

        _bg.FindChild("frame/avatar1").active = false;
        DelAvatar(_bg.FindChild("frame/avatar1"));
        _bg.FindChild("frame/avatar2").active = false;
        DelAvatar(_bg.FindChild("frame/avatar2"));
        _show = false;

        // Cleared so the next Show reloads both avatars even for the same personas.
        avatar1_prevName = string.Empty;
        avatar2_prevName = string.Empty;

        camera_dialogue1.active = false;
        camera_dialogue2.active = false;

        (GetComponent(typeof(Image)) as Image).enabled = false;
    }

    public bool IsShown()
    {
        // True from Show until AnimClose finishes or FastClose runs, so it stays true during the
        // closing fade.
        return _bg.active;
    }
}
