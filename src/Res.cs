/*
 * Holds the references to prefabs, effect objects, materials and sprites that are assigned in the
 * inspector, and publishes itself as a static instance when it wakes so that other code can reach
 * them without looking through the scene. Other scripts read the fields through Res.instance,
 * which stays null until this component's Awake has run, so a read from an Awake that runs earlier
 * can see null. If a second Res wakes, it replaces the first as the instance. Status icons are
 * looked up by the integer value of the enum.
 */
using UnityEngine;

/// <summary>
/// The asset registry: prefabs, effects, materials and sprites set in the scene's inspector.
/// </summary>
[System.Serializable]
public class Res : MonoBehaviour {
	[System.NonSerialized]
	public static Res instance;
	// UI and level prefabs
	public GameObject Message;
	public GameObject craftingItem;
	public GameObject multyItem;
	public GameObject tutorialArrow;
	public GameObject userScore;
	public GameObject prefabBuildingFireBig;
	public GameObject prefabBuildingFireSmall;
	public GameObject prefabCeItemsPanel;
	public GameObject prefabCloud;
	public GameObject prefabGold;
	public GameObject prefabIconCraft;
	public GameObject prefabItemDropped;
	public GameObject prefabProgressPanel;
	public GameObject prefabResourceDropped;
	public GameObject prefabResourceInc;
	public GameObject prefabStackNext;
	public GameObject prefabStackNow;
	public GameObject prefabStatusIcon;
	public GameObject prefabTask;
	public GameObject prefabTaskIcon;
	public GameObject prefabUnitIcon;
	public GameObject prefabUnitIconNew;
	// effects
	public GameObject SFX_ActionAerin;
	public GameObject SFX_ActionSoldier;
	public GameObject SFX_BuildFinishedBig;
	public GameObject SFX_BuildFinishedSmall;
	public GameObject SFX_BuildInProgressBig;
	public GameObject SFX_BuildInProgressSmall;
	public GameObject SFX_DestroyMonster;
	public GameObject SFX_Fear;
	public GameObject SFX_ResCreation;
	public GameObject SFX_Talk;
	public GameObject SFX_TaskCompleete;
	public GameObject SFX_TaskStrokeOut;
	// materials
	public Material MaterialDaulMaps;//_MainTex, _SecTex (дорога), _FilTex (маска дороги)
	public Material MaterialMasked;
	public Material MaterialMaskedAdd;
	// sprites
	public Sprite spritebuildingSelectB;
	public Sprite spritebuildingSelectG;
	public Sprite spritebuildingSelectR;
	public Sprite spritebuildingSelectY;
	public Sprite[] unitIcons = new Sprite[4];//0 общий, 1 сборщик налогов, 2 солдат, 3 доктор (IconsController)
	public Sprite[] statusIcons = new Sprite[7];//по StatusIconType
	public virtual void Awake(){
		instance=this;
	}
	public virtual Sprite GetStatusIcon(StatusIconType t){
		// The enum's integer value is the index into statusIcons. With seven slots, a value of 3
		// returns statusIcons[3], and a value of 7 or more returns null instead of raising an
		// out-of-range error. A slot left empty in the inspector also yields null.
		return (int)t<statusIcons.Length?statusIcons[(int)t]:null;
	}
}
