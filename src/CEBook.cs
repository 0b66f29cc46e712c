/*
 * Shows or hides a collectable book building based on the current level name and that level's
 * collected flag in CEController.CollectObjects. Visible decides the state, and UpdateVis applies
 * it to active once in Awake. Clicks go to CEController unless the game is paused. Delete plays
 * the removal animation and then deletes the building.
 */
using UnityEngine;

[System.Serializable]
public class CEBook : BuildingComponent {
  SpriteRenderer spr;
  public override void Awake (){
    base.Awake ();
    spr = (SpriteRenderer)transform.FindChild("img").GetComponent(typeof(SpriteRenderer));
    UpdateVis();
  }
  public virtual void UpdateVis (){
    // The result is computed only when this runs, so a flag set later has no effect until
    // UpdateVis is called again.
    active = Visible();
  }
  public override void BuildingIn (GameObject ob){
  }
    public override void BuildingOut (GameObject ob){
    }
    public override void BuildingClick (GameObject ob){
    if(GameController.instance.gamePaused) return;
      CEController.instance.BookClick(this);
    }
    public new virtual void Delete (){
    // The collectables panel is refreshed first, then the hide animation coroutine is started,
    // then the building is removed.
    iUI.instance.ShowCeItemsPanel(iUI.CeItemsPanelType.collectables, 0);
      StartCoroutine(BuildingsController.instance.AnimBulk(this, false));
      BuildingsController.instance.Del(this,true);
    }
    public virtual bool Visible (){
      // While the editor is active, every book is shown whatever its collected flag.
      if(EditorController.instance && EditorController.instance.Active) return true;
      else {
        int level = 0;
        bool isSE;
        bool isCE;
            try{
              isSE = GameController.instance.LevelName.ToUpper().StartsWith("EL4LEVEL");
              isCE = GameController.instance.LevelName.ToUpper().StartsWith("EL4CELEVEL");
              // The level number follows the prefix: 8 characters for EL4LEVEL, 10 for EL4CELEVEL.
              if(isSE) level = UnityScript.Lang.UnityBuiltins.parseInt(GameController.instance.LevelName.Substring(8));
              else if(isCE) level = UnityScript.Lang.UnityBuiltins.parseInt(GameController.instance.LevelName.Substring(10));
              else return false;
              // CE levels use flags from 40 up; level n reads index offset+n-1, so EL4LEVEL3
              // reads index 2.
              return !CEController.instance.CollectObjects[(isCE?40:0) + level-1];
            }
            catch(System.Exception){
                // An exception anywhere in the name parsing or flag lookup hides the book rather
                // than propagating.
                return false;
            }
        }
    }
}
