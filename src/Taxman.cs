/*
 * Drives a tax-collecting unit that walks to a target building and works there. It takes the
 * building's Give amounts as its load, carries them home with a bag shown and hands them to the UI
 * on entering Wait. The CurrentState setter is the hub: each change resets visibility, picks
 * animation and effects, reports to GameController and UnitStack, and registers or unregisters the
 * unit with its home building around Wait. StopWork chooses between going home loaded and idling a
 * second first. A Main building's bonus worker is removed once it delivers while the more_workers
 * bonus is off.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class Taxman : Unit
{
 private Taxman.State _currentState;
 private GameObject icon;

 [Serializable]
 public enum State
 {
  Wait = 0,
  Idle = 1,
  Run = 2,
  Talk = 3,
  Pickup = 4,
  Happy = 5,
  Inside = 6,
  Fear = 7,
  GoBack = 8,
 }

 /// <summary>
 /// The load is taken from the worked building in StopWork. It is replaced by a zero array once
 /// delivered on entering Wait.
 /// </summary>
 private int[] _resources = new int[6];

 /// <summary>
 /// A null array or one whose length is not six counts as loaded; only six zeros count as empty.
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
  CurrentState = Taxman.State.Wait;
  speed = 250;
  // _bag is assigned after the initial Wait. Run hides it, and GoBack shows it only while carrying
  // a load.
  _bag = Model.FindChild("tax_officer/CATRigHub001/CATRigHub001Bone001/CATRigSpine1/CATRigSpine2/CATRigSpine3/CATRigSpine4/CATRigSpine5/CATRigHub002/bag");
 }

 private Transform _bag;

 /// <summary>
 /// Set by callers and cleared in StopWork after the base stop; this class does not otherwise read
 /// it.
 /// </summary>
 private BuildingComponent _workedBuilding;
 public virtual BuildingComponent workedBuilding
 {
  get
  {
   return _workedBuilding;
  }
  set
  {
   _workedBuilding = value;
  }
 }

 public virtual int[] Resources
 {
  get
  {
   return _resources;
  }
 }

 public virtual Taxman.State CurrentState
 {
  get
  {
   return _currentState;
  }

  set
  {
   // While UnitsController.AnimHappy is set, every state change is dropped.
   if (UnitsController.instance.AnimHappy) return;

   active = true;
   Model.active = true;
   Shadow.active = true;
   ShowIcon(false);

   switch (value)
   {
    case Taxman.State.Wait:
     active = false;
     animator.Play("Idle");
     CurrentPosition = ownbuilding.ConnectedPoint;
     if (CurrentPosition != null) Pos = CurrentPosition.Pos;

     if (HasResources(_resources))
     {
      if (BonusController.instance.IsActiveBonus(BonusType.more_from_workers))
      {
       // With the more_from_workers bonus, only positive counts gain one; zero and negative counts
       // stay.
       _resources = new int[]{_resources[0] <= 0 ? _resources[0] : _resources[0] + 1,
                    _resources[1] <= 0 ? _resources[1] : _resources[1] + 1,
                    _resources[2] <= 0 ? _resources[2] : _resources[2] + 1,
                    _resources[3] <= 0 ? _resources[3] : _resources[3] + 1,
                    _resources[4] <= 0 ? _resources[4] : _resources[4] + 1,
                    _resources[5] <= 0 ? _resources[5] : _resources[5] + 1};
      }

      bgMusic.inst.play("collectres");
      iUI.instance.AddResources(_resources);
      // main is null unless the home building is a Main.
      Main main = ownbuilding as Main;
      UIAnim.instance.ResourceFly(_resources, !ownbuilding ? TargetBuilding : ownbuilding);
      _resources = new int[6];
      // When a Main's bonus worker delivers while more_workers is off, it is removed and worker
      // counts are recalculated. The return skips storing the new state and all notifications
      // below.
      if (main && main.bonusWorker == this && !BonusController.instance.IsActiveBonus(BonusType.more_workers))
      {
       main.DelBonusWorker();
       UnitsController.instance.CalculateWorkers();
       return;
      }
     }

     if (!ownbuilding)
     {
      UnitsController.instance.DelUnit(this);
     }
     break;
    // Idle, Talk and Pickup all play the Idle animation. Talk also starts a speech effect that
    // stays until stopTalkEffect, and Fear spawns a short-lived effect.
    case Taxman.State.Idle: switch (_currentState) { default: { animator.Play("Idle"); } break; } break;
    //FEAR //////////////////////////////////////////////////////////////////////////
    case Taxman.State.Fear: switch (_currentState) { default: { animator.Play("Fear"); playFearEffects(); } break; } break;
    //talk //////////////////////////////////////////////////////////////////////////
    case Taxman.State.Talk: switch (_currentState) { default: { animator.Play("Idle"); playTalkEffect(); } break; } break;
    //PICKUP //////////////////////////////////////////////////////////////////////////
    case Taxman.State.Pickup: switch (_currentState) { default: { animator.Play("Idle"); } break; } break;
    //HAPPY //////////////////////////////////////////////////////////////////////////
    case Taxman.State.Happy: if (_currentState == Taxman.State.Wait) StartCoroutine(GetOutOfOwnBuildingAnd(delegate
    {
     // Happy from Wait first leaves the home building. This callback turns the taxman and plays
     // Idle, the second plays Walk and the third prints a message.
     StartCoroutine(Rotate(-1, 180, 5.0F));
     animator.Play("Idle");
    }, delegate  { animator.Play("Walk"); }, delegate { print("не смог выйти"); })); else { switch (_currentState) { default: { animator.Play("Idle"); StartCoroutine(Rotate(-1, 180, 5.0F)); } break; } } break;
    // Run hides the bag. GoBack shows it and plays Bag only when HasResources is true, otherwise
    // it plays Walk.
    case Taxman.State.Run:
     animator.Play("Walk");
     _bag.active = false;
     break;
    //INSIDE //////////////////////////////////////////////////////////////////////////
    case Taxman.State.Inside: switch (_currentState) { default: { Model.active = false; Shadow.active = false; ShowIcon(true); } break; } break;
    //GO BACK //////////////////////////////////////////////////////////////////////////
    case Taxman.State.GoBack: switch (_currentState) { default: { _bag.active = HasResources(_resources); if (_bag.active) animator.Play("Bag"); else { animator.Play("Walk"); } } break; } break;
    default:
     break;
   }

   Taxman.State oldState = _currentState;
   _currentState = value;

   if (_currentState == Taxman.State.Idle)
   {
    GameController.instance.UpdateGameState(GameState.unitidle, this);
    UnitStack.instance.RunFreeUnitWork();
   }
   else if (_currentState == Taxman.State.Run)
   {
    // A loaded taxman starting a run skips RunFreeUnitWork; an empty-handed one lets UnitStack
    // hand out pending work.
    if (!HasResources(_resources)) UnitStack.instance.RunFreeUnitWork();
    GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
   }

   if (_currentState == Taxman.State.Wait)
   {
    // UnitIn is called only when a home building exists.
    if (ownbuilding) ownbuilding.UnitIn(this);
    GameController.instance.UpdateGameState(GameState.unitback, this);
    UnitStack.instance.RunFreeUnitWork();
   }

   else if (oldState == Taxman.State.Wait)
   {
    ownbuilding.UnitOut(this);
   }
  }
 }

 public override bool Run(BuildingComponent b, bool work = true)
 {
  // The state changes only when the base Run accepts the trip. A target of the home type means Run
  // when working and GoBack otherwise; other targets mean Run.
  if (base.Run(b, work)) {
   if (work) VoiceOver();
   if (TargetBuilding.GetType() == ownbuilding.GetType())
   {
    if (work) CurrentState = Taxman.State.Run;
    else CurrentState = Taxman.State.GoBack;
   }
   else CurrentState = Taxman.State.Run;
  }

  return false;
 }

 public override void UpdatePosition()
 {
  // Movement is advanced in Run, GoBack and Happy only.
  if (CurrentState != Taxman.State.Run && CurrentState != Taxman.State.GoBack && CurrentState != Taxman.State.Happy) { return; }
  base.UpdatePosition();
 }

 public override void StartWork(BuildingComponent b)
 {
  // Arriving at a building of the home type that is not waiting for this taxman counts as coming
  // home: it enters Wait, and base.StartWork is skipped.
  if (TargetBuilding.GetType() == ownbuilding.GetType() && TargetBuilding.WaitingFor != this) CurrentState = Taxman.State.Wait;
  else
  {
   if (b.building.LevelParams[b.Level].Time > 0)
   {
     // The matched name's position becomes the state, since the values run 0 to 8 in order. For
     // example, "Fear" gives 7, while an unknown name keeps Pickup.
     String anim = b.building.LevelParams[b.Level].UnitAnim;
     int i = 0;
     Taxman.State animEnum = Taxman.State.Pickup;
     String[] names = Enum.GetNames(typeof(Taxman.State));
     foreach (string name in names)
     {
      if (name == anim)
      {
       animEnum = (Taxman.State)i;
       break;
      }
      i++;
     }
     CurrentState = animEnum;

    AnimFX(b);
   }
   base.StartWork(b);
  }
 }

 public virtual void AnimFX(BuildingComponent b)
 {

 }

 public override void StopWork(BuildingComponent b)
 {
  // The talk effect is removed, and the load is taken from b.Give and counted for achievements,
  // before the base stop runs.
  stopTalkEffect();

  _resources = b.Give;
  Achievements.instance.IncResources(_resources);

  base.StopWork(b);
  workedBuilding = null;

  // A loaded taxman goes straight home, or to the Main building if it has none, with work false.
  // An empty one idles a second first through Wait.
  if (HasResources(_resources)) Run(!ownbuilding ? BuildingsController.instance.GetBuilding(typeof(Main)) : ownbuilding, false);
  else StartCoroutine(Wait());
 }

 /// <summary>
 /// _Wait gives a plain method that starts the Wait coroutine.
 /// </summary>
 public virtual void _Wait()
 {
  StartCoroutine(Wait());
 }

 public virtual IEnumerator Wait()
 {
  if (UnitsController.instance.AnimHappy) yield break;

  CurrentState = Taxman.State.Idle;
  float tmr = 0;
  while (tmr < 1)
  {
   tmr += Time.deltaTime;
   yield return null;
  }
  // After about a second, the taxman heads home, or to Main, only if nothing changed its state
  // during the pause.
  if (CurrentState == Taxman.State.Idle) Run(!ownbuilding ? BuildingsController.instance.GetBuilding(typeof(Main)) : ownbuilding, false);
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
   if (!icon)
   {
    icon = (GameObject)Instantiate(Res.instance.prefabUnitIcon);
    icon.name = "taxman_icon";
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
  Destroy(icon);
 }

 public virtual void playFearEffects()
 {
  // The fear effect is parented to the taxman 68 units up and destroyed after half a second.
  Transform t = ((GameObject)Instantiate(Res.instance.SFX_Fear)).transform;
  t.SetParent(transform);
  t.localPosition = (Vector3)new Vector2(0, 68);
  Destroy(t.gameObject, 0.5F);
 }

 public virtual void playTalkEffect()
 {
  Transform t = ((GameObject)Instantiate(Res.instance.SFX_Talk)).transform;
  t.SetParent(transform);
  // The name lets stopTalkEffect find this effect, which has no timed destroy.
  t.name = "talkAnim";
  t.localPosition = (Vector3)new Vector2(0, 68);
 }

 public virtual void stopTalkEffect()
 {
  Transform t = transform.FindChild("talkAnim");
  if (t) Destroy(t.gameObject);
 }
}
