/*
 * Drives a worker unit that walks from its home building to a target, plays a work animation taken
 * from the target's level data, idles for about a second and then walks home, handing over any
 * carried resources. The CurrentState setter is the hub. Each change resets visibility, picks the
 * animation and weapon visibility, reports to GameController and UnitStack, and calls the home
 * building's UnitIn on entering Wait or UnitOut on leaving it. Run picks the travel state,
 * StartWork and StopWork bracket the job, and the Wait coroutine sends the unit home.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class Soldier : Unit
{
 private Soldier.State _currentState;
 private GameObject icon;
 private Transform weapon;

 [Serializable]
 public enum State
 {
  Wait = 0,
  Idle = 1,
  Run = 2,
  Talk = 3,
  Attack = 4,
  Expel = 5,
  Happy = 6,
  Inside = 7,
  GoBack = 8,
 }

 /// <summary>
 /// Six resource counts. They are delivered and replaced by a fresh zero array when the soldier
 /// enters Wait.
 /// </summary>
 private int[] _resources = new int[6];

 /// <summary>
 /// A null array or one whose length is not six counts as holding resources, so only six zeros
 /// count as empty. For example, {0,0,2,0,0,0} gives true.
 /// </summary>
 private static bool HasResources(int[] res)
 {
  if (res == null || res.Length != 6) return true;
  foreach (int r in res) if (r != 0) return true;
  return false;
 }

 public override void Init()
 {
  base.Init();
  // Entering Wait snaps the soldier to its home building's connected point and registers it there
  // through UnitIn, so a new soldier starts inside its building.
  CurrentState = Soldier.State.Wait;
  speed = 250;
  weapon = transform.FindChild("ModelHolder/Warrior/CATRigHub001/CATRigHub001Bone001/CATRigSpine1/CATRigSpine2/CATRigSpine3/CATRigSpine4/CATRigSpine5/CATRigHub002/CATRigRArmCollarbone/CATRigRArm1/CATRigRArm2/CATRigRArmPalm/Cudgel");
 }

 public virtual int[] Resources
 {
  get
  {
   return _resources;
  }
 }

 public virtual Soldier.State CurrentState
 {
  get
  {
   return _currentState;
  }

  set
  {
   // While UnitsController.AnimHappy is set, every state change is dropped, leaving state,
   // animation and building registration as they were.
   if (UnitsController.instance.AnimHappy) return;

   // Each change first makes the unit, model and shadow visible and hides the icon; Wait and
   // Inside then hide parts again.
   active = true;
   Model.active = true;
   Shadow.active = true;
   ShowIcon(false);

   switch (value)
   {
    case Soldier.State.Wait:
     active = false;
     animator.Play("Walk");
     CurrentPosition = ownbuilding.ConnectedPoint;
     if (CurrentPosition != null) Pos = CurrentPosition.Pos;

     if (HasResources(_resources))
     {
      if (BonusController.instance.IsActiveBonus(BonusType.more_from_workers))
      {
       // With the more_from_workers bonus, only positive counts gain one. For example,
       // {0,3,0,-1,0,2} becomes {0,4,0,-1,0,3}.
       _resources = new int[]{_resources[0] <= 0 ? _resources[0] : _resources[0] + 1,
                    _resources[1] <= 0 ? _resources[1] : _resources[1] + 1,
                    _resources[2] <= 0 ? _resources[2] : _resources[2] + 1,
                    _resources[3] <= 0 ? _resources[3] : _resources[3] + 1,
                    _resources[4] <= 0 ? _resources[4] : _resources[4] + 1,
                    _resources[5] <= 0 ? _resources[5] : _resources[5] + 1};
      }

      bgMusic.inst.play("collectres");
      iUI.instance.AddResources(_resources);
      // The fly animation starts from the home building, or from the target when there is no home
      // building.
      UIAnim.instance.ResourceFly(_resources, !ownbuilding ? TargetBuilding : ownbuilding);
      // A new zero array makes HasResources false on later Wait entries, so the same load is not
      // added again.
      _resources = new int[6];
     }

     if (!ownbuilding)
     {
      UnitsController.instance.DelUnit(this);
     }
     break;
    // Idle plays Expel with the weapon shown. Here and in the branches below, both inner cases do
    // the same thing, so the previous state does not change the result.
    case Soldier.State.Idle: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Expel"); weapon.active = true; } break; default: { animator.Play("Expel"); weapon.active = true; } break; } break;
    //TALK //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Talk: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Walk"); weapon.active = false; } break; default: { animator.Play("Walk"); weapon.active = false; } break; } break;
    //ATTACK //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Attack: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Attack"); weapon.active = true; } break; default: { animator.Play("Attack"); weapon.active = true; } break; } break;
    //EXPEL //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Expel: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Expel"); weapon.active = true; } break; default: { animator.Play("Expel"); weapon.active = true; } break; } break;
    //HAPPY //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Happy: if (_currentState == Soldier.State.Wait) StartCoroutine(GetOutOfOwnBuildingAnd(delegate
    {
     // Happy from Wait first leaves the home building through GetOutOfOwnBuildingAnd. This first
     // callback turns the soldier and plays Happy, the second plays Walk and the third prints a
     // message. From other states the turn and animation start at once.
     StartCoroutine(Rotate(-1, 180, 5.0F));
     animator.Play("Happy");
     weapon.active = false;
    }, delegate  { animator.Play("Walk"); }, delegate { print("не смог выйти"); })); else { animator.Play("Happy"); weapon.active = false; StartCoroutine(Rotate(-1, 180, 5.0F)); } break;
    //RUN //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Run: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Walk"); weapon.active = false; } break; default: { animator.Play("Walk"); weapon.active = false; } break; } break;
    //INSIDE //////////////////////////////////////////////////////////////////////////
    case Soldier.State.Inside: switch (_currentState) { case Soldier.State.Wait: { Model.active = false; Shadow.active = false; weapon.active = false;  ShowIcon(true); } break; default: { Model.active = false; Shadow.active = false; weapon.active = false; ShowIcon(true); } break; } break;
    //GO BACK //////////////////////////////////////////////////////////////////////////
    case Soldier.State.GoBack: switch (_currentState) { case Soldier.State.Wait: { animator.Play("Walk"); weapon.active = false; } break; default: { animator.Play("Walk"); weapon.active = false; } break; } break;
    default:
     break;
   }

   // The old state is kept so that leaving Wait can still be detected. The notifications below run
   // only after the new state is stored.
   Soldier.State oldState = _currentState;
   _currentState = value;

   if (_currentState == Soldier.State.Idle)
   {
    GameController.instance.UpdateGameState(GameState.unitidle, this);
    UnitStack.instance.RunFreeUnitWork();
   }

   else if (_currentState == Soldier.State.Run)
   {
    UnitStack.instance.RunFreeUnitWork();
    GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
   }

   // Entering Wait registers the soldier with its home building and reports its return. Any change
   // away from Wait unregisters it.
   if (_currentState == Soldier.State.Wait)
   {
    ownbuilding.UnitIn(this);
    GameController.instance.UpdateGameState(GameState.unitback, this);
    UnitStack.instance.RunFreeUnitWork();
   }

   else if (oldState == Soldier.State.Wait)
   {
    ownbuilding.UnitOut(this);
   }
  }
 }

 public override bool Run(BuildingComponent b, bool work = true)
 {
  // The state changes only when the base Run accepts the trip. A target of the home building's
  // type means Run when working and GoBack otherwise; any other target means Run.
  if (base.Run(b, work)) {

   if (work) VoiceOver();
   if (TargetBuilding.GetType() == ownbuilding.GetType())
   {
    if (work) CurrentState = Soldier.State.Run;
    else CurrentState = Soldier.State.GoBack;
   }
   else CurrentState = Soldier.State.Run;
  }

  // Callers get false whatever the base call returned.
  return false;
 }

 public override void UpdatePosition()
 {
  // Movement is advanced only in Run and GoBack.
  if (CurrentState != Soldier.State.Run && CurrentState != Soldier.State.GoBack) { return; }
  base.UpdatePosition();
 }

 public override void StartWork(BuildingComponent b)
 {
  // Arriving at a building of the home type that is not waiting for this soldier counts as coming
  // home: the soldier enters Wait, and base.StartWork is skipped.
  if (TargetBuilding.GetType() == ownbuilding.GetType() && TargetBuilding.WaitingFor != this) CurrentState = Soldier.State.Wait;
  else
  {
   // Only a level with a positive Time switches the work state and plays the effect;
   // base.StartWork runs either way.
   if (b.building.LevelParams[b.Level].Time > 0)
   {
    String anim = b.building.LevelParams[b.Level].UnitAnim;
    int i = 0;
    Soldier.State animEnum = Soldier.State.Attack;
    // The position of the UnitAnim string among the State names is used as the value, which
    // matches because the values run 0 to 8 in order. For example, "Expel" gives 5, while an
    // unknown name keeps the Attack default.
    String[] names = Enum.GetNames(typeof(Soldier.State));
    foreach (string name in names)
    {
     if (name == anim)
     {
      animEnum = (Soldier.State)i;
      break;
     }
     i++;
    }
    CurrentState = animEnum;

    StartCoroutine(AnimFX(b));

   }
   base.StartWork(b);
  }
 }

 public virtual IEnumerator AnimFX(BuildingComponent b)
 {
  // Half a second after work starts, the effect appears 15 units above the building with z set to
  // -9000, and it is destroyed after 4 seconds.
  yield return new WaitForSeconds(0.5F);
  Transform sfx = ((GameObject)Instantiate(Res.instance.SFX_ActionSoldier)).transform;
  sfx.localPosition = (Vector3)(b.PosBuilding + new Vector2(0, 15));
  Vector3 pos = sfx.localPosition;
  pos.z = -9000;
  sfx.localPosition = pos;
  Destroy(sfx.gameObject, 4);
  bgMusic.inst.play("beastaway");
 }

 public override void StopWork(BuildingComponent b)
 {
  base.StopWork(b);

  String name = b.building.Name.ToLower();
  if (name == "bandit") bgMusic.inst.play("bandit_away");

  StartCoroutine(Wait());
 }

 public virtual IEnumerator Wait()
 {
  if (UnitsController.instance.AnimHappy) yield break;

  CurrentState = Soldier.State.Idle;
  float tmr = 0;
  while (tmr < 1)
  {
   tmr += Time.deltaTime;
   yield return null;
  }
  // After about one second of accumulated frame time, the soldier goes home only if nothing
  // changed its state meanwhile.
  if (CurrentState == Soldier.State.Idle) Run(ownbuilding, false);
 }

 public virtual void VoiceOver()
 {
  int id = (int)(UnityEngine.Random.value * 5 + 1);
  bgMusic.inst.play("man_voice" + id);
 }

 public virtual void unitClick()
 {
 }

 public virtual GameObject Icon
 {
  get
  {
   // The icon is built once, on first use, including the ShowIcon(false) call in the state setter.
   // It gets the sprite matching its name and sits under the soldier's parent on the UI layer.
   if (!icon)
   {
    icon = (GameObject)Instantiate(Res.instance.prefabUnitIcon);
    icon.name = "soldier_icon";
    Sprite s = (Sprite)UnityEngine.Resources.Load("Art/GUI/Icons/units/" + icon.name, typeof(Sprite));
    ((SpriteRenderer)icon.GetComponent(typeof(SpriteRenderer))).sprite = s;
    icon.transform.SetParent(transform.parent);
    icon.layer = LayerMask.NameToLayer("UI");
   }
   return icon;
  }
 }

 public virtual void ShowIcon(bool show)
 {
  // A shown icon sits 26 units below the target building's InfoPos.
  if (show) Icon.transform.position = (Vector3)(TargetBuilding.InfoPos - (Vector2)new Vector3(0, 26));
  Icon.SetActive(show);
 }

 public override void OnDestroy()
 {
  base.OnDestroy();
  // The icon is parented outside the soldier, so it is destroyed explicitly.
  Destroy(icon);
 }
}
