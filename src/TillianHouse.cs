/*
 * Drives a crafting building: each AlchemyItem recipe names a result and two ingredients, and
 * clicking the building lays out one button per recipe. Hovering a button shows its ingredients in
 * the mini panel, using the _dis sprite for any the inventory lacks. Clicking consumes both
 * ingredients, runs a five-second Crafting coroutine, closes the panel and drops the recipe.
 * ItemAdd is registered with Inventory in Start and removed in OnDestroy, so inventory additions
 * refresh an open panel. Recipes persist through SetAttribute and GetAttributes as a delimited
 * string, and alchemyItems becomes null once the last recipe is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

[System.Serializable]
public class TillianHouse : BuildingComponent
{
    /// <summary>
    /// Used only behind null checks, to hide worker icons while the panel is open and show them
    /// again afterwards.
    /// </summary>
    IconsController icons;

    Transform ui;
    Transform miniItems;
    bool inventory_updated;
    /// <summary>
    /// -1 means idle; from 0 to 5 it counts crafting seconds, read by GetInfo and the progress
    /// slider.
    /// </summary>
    float craftTimer = -1;

    /// <summary>
    /// Last hovered button, used by ItemAdd to redraw the mini panel and by uiIn to skip replaying
    /// the show animation.
    /// </summary>
    GameObject selected;

    /// <summary>
    /// Recipes still available; DelAlchemyItem sets this to null after the last one, which the null
    /// checks below treat as nothing to craft.
    /// </summary>
    public AlchemyItem[] alchemyItems = new AlchemyItem[0];

    public override void Start() 
    {
        base.Start();

        UpdateLevel = updateLevel;
        // Runs once at start so a Level 1 house reacts to what the inventory already holds.
        updateLevel();
        TurnOnRightPatricles();
        var craftIcon = (GameObject)Instantiate(global::Res.instance.prefabIconCraft);
        craftIcon.transform.SetParent(transform);
        craftIcon.transform.localPosition = new Vector3(craftIcon.transform.localPosition.x, craftIcon.transform.localPosition.y, -50f);
        Inventory.instance.Add_OnAdd(ItemAdd);
    }
    public virtual IEnumerator CloseUI()
    {
        if (miniItems.active)
        {
            // Animation
            miniItems.GetComponent<Animator>().Play("hide",-1,0);
            yield return new WaitForSeconds(0.3f);
            // The building can be destroyed during the 0.3 s wait; Unity's null check on ui ends
            // the coroutine then.
            if (!ui) yield break;
            ui.active = false;
        }
        ui.active = false;
        if (icons) icons.root.active = true;
        // Clearing the active panel makes the next BuildingClick rebuild the UI.
        iUI.instance.UIPanelT = null;
    }

    public override void OnDestroy()
    {
        Inventory.instance.Del_OnAdd(ItemAdd);
    }

    #region inventory & resources
    public virtual void ItemAdd()
    {
        // Active?
        if (alchemyItems == null) return;

        {
        int i = 0;
        bool b;
        while (i < alchemyItems.Length)
        {
            b = true;
            // A recipe counts as craftable only when every ingredient is found in the inventory.
            foreach (string s in alchemyItems[i].Ingredients)if (Inventory.instance.Get(s) == null) {b = false;break;}
            
            if (b)
            {
                // At Level 0 a craftable recipe returns early, so the panel is not refreshed; at
                // other levels the search just stops.
                if (Level == 0) return;
                else break;
            }
            i++;
        }
        }

        // Redraws the hovered button so the ingredient sprites switch between normal and _dis.
        if (selected && ui.active) uiIn(selected);
    }

    #endregion
    
    public virtual void TurnOnRightPatricles()
    {
        // An x scale of exactly 1 uses particle set 0; any other value, such as -1, uses set 1,
        // and the other set is switched off.
        if (transform.localScale.x == 1)
        {
            transform.FindChild("Level1").FindChild("Tillian_House_Parent").FindChild("particles_tillianHouse0").gameObject.SetActive(true);
            transform.FindChild("Level1").FindChild("Tillian_House_Parent").FindChild("particles_tillianHouse1").gameObject.SetActive(false);

        } else 
        {
            transform.FindChild("Level1").FindChild("Tillian_House_Parent").FindChild("particles_tillianHouse1").gameObject.SetActive(true);
            transform.FindChild("Level1").FindChild("Tillian_House_Parent").FindChild("particles_tillianHouse0").gameObject.SetActive(false);
        }
    }
    public virtual void updateLevel ()
    {
        if (Level == 1)
            ItemAdd();
    }

    #region unit actions
    public override void UnitIn(Unit u)
    {
         if (icons) icons.In(u);
        // The door sound is skipped once the game has ended.
        if (!GameController.instance.gameEnd) bgMusic.inst.play("door_close");
    }
    public override void UnitOut(Unit u)
    {
         if (icons) icons.Out(u);
         bgMusic.inst.play("door_open");
         bgMusic.inst.playforce("running");
    }
    #endregion

    public override string GetInfoDesc()
    {
        // The base description is shown only when LevelMax is 0 or less.
        return (LevelMax<=0)?base.GetInfoDesc():string.Empty;
    }

    #region UI Alchemy
    /// <summary>
    /// Passed to each loaded AlchemyItem as its change callback, so renaming a result rebuilds the
    /// buttons.
    /// </summary>
    public virtual void itemsChange()
    {
        SetupUI();
    }

    public virtual void SetupUI()
    {
        // Main Buttons
        Transform t = null;
        clickable c = null;
        int itemIndex = 0;
        if (alchemyItems == null) return;
        int alchemyItemsLength = alchemyItems.Length;

        ui = transform.FindChild("UI");
        miniItems = ui.FindChild("mini");

        // Every child except "mini" is a recipe button, taken in child order and matched to
        // recipes by position.
        foreach (Transform Child in ui)
        {
            t = Child;
            if (t.name == "mini")continue;
            c  = ((clickable)t.GetComponent(typeof(clickable)));

            c.OnIn = uiIn;
            c.OnOut = uiOut;
            c.OnClick = uiClick;
            if (itemIndex < alchemyItemsLength)
            {
                t.active = true;
                
                ((SpriteRenderer)t.FindChild("img").GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Art/Inventory/ui/"+alchemyItems[itemIndex].Item, typeof(Sprite));
                // Centres buttons 130 apart: 2 recipes give (1*130)/-2 = -65, then -65 and 65; 3
                // recipes give -130, 0 and 130.
                int posx = ((alchemyItemsLength-1) * 130 / -2) + (itemIndex * 130);
                t.localPosition = new Vector3(posx,t.localPosition.y,t.localPosition.z);

                StartCoroutine(AnimShow(t));
            } else 
            {
                // Buttons beyond the recipe count are hidden, so the panel holds at most as many
                // recipes as it has buttons.
                t.active = false;
            }
            itemIndex++;
        }

        // Mini ingredient slots only report hover; they get no click handler.
        foreach (Transform Child in miniItems)
        {
            t = Child;
            c  = ((clickable)t.GetComponent(typeof(clickable)));

            c.OnIn = uiIn;
            c.OnOut = uiOut;
        }

        // Worker icons are hidden while the recipe buttons are shown.
        if (icons) icons.root.active = false;
    }

    public virtual IEnumerator AnimShow(Transform t)
    {
        float tmr = 0;

        SpriteRenderer sr = (SpriteRenderer)t.GetChild(0).GetComponent(typeof(SpriteRenderer));

        var scale1 = Vector3.one * 0.5f;
        var scale2 = Vector3.one;

        while (tmr<1) 
        {
            // Takes about 1/6 s, growing from half size and transparent to full size and opaque;
            // Lerp clamps the overshoot on the last frame.
            tmr+=Time.deltaTime * 6;
            t.localScale = Vector3.Lerp(scale1,scale2,tmr);
            Color c = sr.color;
            c.a = Mathf.Lerp(0,1,tmr);
            sr.color = c;
            yield return null;
        }
    }

    public override void BuildingClick(GameObject ob)
    {
        base.BuildingClick(ob);

        // With no recipes the click does only the base handling.
        if (alchemyItems == null || (alchemyItems != null && alchemyItems.Length == 0)) return;

        // Rebuilds only when another panel is active, so repeated clicks on the same house don't
        // restart the show animations.
        if (iUI.instance.UIPanelT != ui)
        {
        SetupUI(); // Build UI
        // A Level 0 house builds the panel but keeps it hidden.
        ui.gameObject.SetActive(Level>0); // Activate if Level > 0
        miniItems.gameObject.SetActive(false);
        }
        // Register this as activer UIPanel if not
            iUI.instance.UIPanelT = ui;
    }

    public virtual void uiIn(GameObject go)
    {
        GameController.instance.BuildingIn(this,true);
        iUI.instance.UpdateInfo(this);

        
        // Draw icon by name
        SpriteRenderer sr = (SpriteRenderer)go.transform.FindChild("img").GetComponent(typeof(SpriteRenderer));
        if (!sr.sprite) return;
        
        string s = sr.sprite.name;
        // Strips the _dis suffix so both sprite states share one info key, e.g. "X_dis" gives
        // "UI.Item_X".
        iUI.instance.SetupInfoPanel ("UI.Item_"+(s.IndexOf("_dis")!=-1?s.Substring(0,s.IndexOf("_dis")):s));


        SpriteRenderer cur = null;
        // Display mini
        if (go.transform.parent == ui)
        {
            // Only top-level recipe buttons move and refill the mini panel; hovering a mini slot
            // just updates the info panel.
            int i;
            // Set mini position
            miniItems.localPosition = new Vector3( go.transform.localPosition.x,
                                                    miniItems.localPosition.y,
                                                    miniItems.localPosition.z);


            // Draw subitems
            if (alchemyItems != null)
                for (i = 0;i < alchemyItems.Length;i++)
                    if (((SpriteRenderer)go.transform.FindChild("img").GetComponent(typeof(SpriteRenderer))).sprite.name == alchemyItems[i].Item) 
            {
                // Draw
                cur = (SpriteRenderer)miniItems.GetChild(0).FindChild("img").GetComponent(typeof(SpriteRenderer));
                // The two ingredients fill mini slots 0 and 1, each using the _dis sprite when the
                // inventory lacks it.
                cur.sprite = (Sprite)Resources.Load("Art/Inventory/ui/"+alchemyItems[i].Ingredients[0] + (Inventory.instance.Get(alchemyItems[i].Ingredients[0]) == null?"_dis":string.Empty), typeof(Sprite));

                cur = (SpriteRenderer)miniItems.GetChild(1).FindChild("img").GetComponent(typeof(SpriteRenderer));
                cur.sprite = (Sprite)Resources.Load("Art/Inventory/ui/"+alchemyItems[i].Ingredients[1] + (Inventory.instance.Get(alchemyItems[i].Ingredients[1]) == null?"_dis":string.Empty), typeof(Sprite));
            }
            
            miniItems.gameObject.SetActive(true);
            // The show animation plays only when the hover moves to a different button.
            if (selected != go) miniItems.GetComponent<Animator>().Play("show",-1,0);
        }

        selected = go;
    }

    public virtual void uiOut(GameObject go)
    {
        iUI.instance.UpdateInfo(this);
        GameController.instance.BuildingOut(this,true);
    }

    public virtual void uiClick(GameObject go)
    {
        if (alchemyItems == null) return;

        for (int i = 0;i < alchemyItems.Length;i++)
        {
            Sprite s = ((SpriteRenderer)go.transform.FindChild("img").GetComponent(typeof(SpriteRenderer))).sprite;
            if (!s) continue;
            // Buttons are matched by sprite name, which SetupUI loaded from the recipe's Item.
            if (s.name == alchemyItems[i].Item)
            {
                Item item1 = Inventory.instance.Get(alchemyItems[i].Ingredients[0]);
                Item item2 = Inventory.instance.Get(alchemyItems[i].Ingredients[1]);
                
                // Both ingredients must be present; otherwise the click does nothing.
                if (item1 != null && item2!= null)
                {
                    Inventory.instance.Del(item1);
                    Inventory.instance.Del(item2);
                    // Ingredients are removed before ItemAdd redraws, and the recipe is deleted
                    // last; the break follows because DelAlchemyItem replaces the array being
                    // looped over.
                    StartCoroutine(Crafting(alchemyItems[i].Item));
                    ItemAdd();
                    StartCoroutine(CloseUI());
                    DelAlchemyItem(alchemyItems[i]);
                    break;
                }
            }
        }
    }
    public virtual IEnumerator Crafting(string item)
    {
        // A recipe started while another is crafting waits for it, since both share craftTimer.
        while (craftTimer != -1) yield return null;
        // The "fx" child both shows the crafting effect and holds the particle systems played at
        // the end.
        Transform t = transform.FindChild("fx");
        t.GetComponent<Animator>().SetTrigger("fx");
        craftTimer = 0;
        // Hooking the progress slider here lets the info panel show craftTimer / 5 while crafting.
        InfoProgressHook = updateProgress;
        while (craftTimer < 5)
        {
            craftTimer+=Time.deltaTime;
            yield return null;
        }
        bgMusic.inst.play("renew");
        int i = 0;
        Component[] ar = t.GetComponentsInChildren(typeof(ParticleSystem));
        int j = ar.Length;
        while (i < j)
        {
            ((ParticleSystem)ar[i]).Play();
            i++;
        }

        InfoProgressHook = null;
        // Back to -1 so a waiting Crafting call can start and GetInfo stops showing the crafting
        // text.
        craftTimer=-1;
        UIAnim.instance.ItemFly(item,this);
    }

    public override string[] GetInfo()
    {
        string[] s = base.GetInfo(); 
        // Fills the status line with the crafting text only when the base left it empty and a
        // craft is running.
        if (s[1]==string.Empty && craftTimer != -1)
            s[1] = LanguageManager_js.GetText("TillianHouse.Crafting");
        return s;
    }
    
    public virtual void DelAlchemyItem(AlchemyItem item)
    {
        UnityScript.Lang.Array a = (UnityScript.Lang.Array)alchemyItems;
        a.Remove(item);
        alchemyItems = (AlchemyItem[])a.ToBuiltin(typeof(AlchemyItem));
        // An empty list becomes null, which every check in this class treats as no recipes.
        if (alchemyItems.Length == 0) alchemyItems = null;
    }

    public virtual void updateProgress(Slider slider)
    {
        StartCoroutine(updateProgressAnim(slider));
    }

    public virtual IEnumerator updateProgressAnim(Slider slider)
    {
        while (true)
        {
            // Animation
            slider.value = craftTimer / 5f;
            yield return null;
            // Ends once the slider is hidden.
            if (!slider.active) break;
        }
    }

    // Save & Load
    #endregion
    public override bool SetAttribute(string k,string v)
    {
        bool b = true;
        switch (k)
        {
            case "alchemyitems":
                // Format is result|ingredient1|ingredient2 per recipe, each ending in "~", e.g.
                // "A|B|C~".
                string[] items = v.Split(new char[]{"~"[0]});
                string[] item;
                foreach (string itm in items){
                    // The trailing "~" leaves an empty last piece, which is skipped.
                    if (itm == string.Empty) continue;
                    item = itm.Split(new char[]{"|"[0]});
                    // Loaded recipes are appended to the current ones and get itemsChange as their
                    // change callback.
                    alchemyItems = (AlchemyItem[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(AlchemyItem), alchemyItems, new AlchemyItem[]{ new AlchemyItem(item[0],new string[]{item[1],item[2]},itemsChange)});
                }
                break;
            default:
                b = false;
                break;
        }
        return b;
    }

    public override System.Collections.Generic.Dictionary<string,string> GetAttributes()
    {
        string res = string.Empty;
        // With no recipes left an empty string is saved, which loading turns into no recipes.
        if (alchemyItems != null)
        foreach (AlchemyItem ai in alchemyItems)
            res += (ai.Item + "|" + ai.Ingredients[0] + "|" + ai.Ingredients[1] + "~");
        
        System.Collections.Generic.Dictionary<string,string> result = new System.Collections.Generic.Dictionary<string,string>();
        result["alchemyitems"] = res;

        return result;
    }
}

/// <summary>
/// Holds one recipe: a result name and its ingredient names, with an optional callback run when the
/// result changes.
/// </summary>
[System.Serializable]
public class AlchemyItem 
{
    string _item;
    string[] _ingredients;

    public delegate void ChangeHandler();
    ChangeHandler OnChange;

    public AlchemyItem(string item, string[] ingredients,ChangeHandler onchange)
    {
        _item = item;
        _ingredients = ingredients;
        OnChange = onchange;
    }

    public virtual string Item 
    {
        get{return _item;}
        set{
            string temp = _item;
            _item = value;
            // OnChange fires only when the new name differs from the old one.
            if (temp != value)
            if (OnChange != null) OnChange();
        }
    }

    public virtual string[] Ingredients
    {
        get{
            string[] a = new string[0];
            // Each read returns a fresh copy, so changing the returned array leaves the recipe
            // unchanged.
            foreach (string s in _ingredients) a = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string), a, new string[]{s});
            return a;     
        }
        // The setter keeps the given array itself and does not call OnChange.
        set{_ingredients = value;}
    }
}
