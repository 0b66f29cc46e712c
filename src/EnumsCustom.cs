/*
 * Declares the serializable enums the game shares, from bonus and unit states to scenes, sounds
 * and cursors. None sets explicit values, so each member's number is its position counting from
 * zero, and inserting or reordering members shifts the numbers of every member after it.
 */
using System;

[Serializable]
public enum AutoAnimEventType {
	updateLevel,
	unitReached,
	unitStartWork,
	unitStopWork,
	buildingClick,
	buildingIn,
}
[Serializable]
public enum BonusState {
	undefined,
	inaccessible,
	paint,
	accessible,
	active,
}
[Serializable]
public enum BonusType {
	undefined,
	buildings_x2,
	freeze_time,
	haste,
	more_from_workers,
	more_workers,
	speedup_x4,
}
[Serializable]
public enum CursorState {
	arrow,
	hammer,
	hand,
	aerin,
	tillian,
	gryphon,
	lense,
}
[Serializable]
public enum DelAnimType {
	/// <summary>
	/// Fade is 0, so a DelAnimType field left at its default means Fade, not None, which is 2.
	/// </summary>
	Fade,
	Bulk,
	None,
	Move,
}
[Serializable]
public enum DropboxStatusType {
	disconnected,
	getaccesstoken,
	connecting,
	folderselecting,
	connected,
}
[Serializable]
public enum EditorState {
	main,
	addbuilding,
	editbuilding,
	movebuilding,
	cutscenes,
	crafting,
	achievements,
	actions,
	dropbox,
}
[Serializable]
public enum GameState {
	/// <summary>
	/// readytostart is 0, the value a GameState field holds before anything is assigned.
	/// </summary>
	readytostart,
	start,
	stop,
	buildingdelete,
	buildingupgrade,
	unitidle,
	unitrun,
	unitback,
	unitreached,
	unitfinished,
	timelimit,
	itempickup,
	collectresources,
	itemcraftcollect,
	dialogevent,
	taskcomplete,
	spendresources,
	showhiddentask,
	bonusactivate,
	bonusready,
	fire,
	firestop,
	banditreturn,
}
[Serializable]
public enum InfoPanelState {
	waiting,
	showing,
	show,
	hiding,
	hide,
}
[Serializable]
public enum Language_js {
	Chinese,
	English,
	German,
	French,
	Italian,
	Russian,
	Spanish,
	Japanese,
}
[Serializable]
public enum Pages {
	Menu,
	Morph,
	Collectables,
	Alchemy,
	Guide,
}
[Serializable]
public enum ReachableType {
	undefined,
	notaccessable,
	notready,
	buisy,
	noresouces,
	noitem,
	noworkers,
	nogriffin,
	notillian,
	notaxman,
	nocounselor,
	nosoldier,
	nodoctor,
	noplacereadygriffin,
	noplacereadytaxman,
	noplacereadysoldier,
	noplacereadytillian,
	noplacereadydoctor,
	noaerin,
	nomortessa,
	nopath,
	notenoughunits,
	notenoughunitsfear,
	notenoughfreeunits,
	notenoughaccessableunits,
	haverescantreach,
	/// <summary>
	/// Counting from undefined at 0, reachable is 26 and working is 27, so every member above them
	/// has a smaller value.
	/// </summary>
	reachable,
	working,
}
[Serializable]
public enum Scene {
	undefined,
	MainMenu,
	Map,
	MapCE,
	Loading,
	Intro,
	Video,
	Level,
	Logo,
	CE,
	MoreGames,
	Shop,
	Survey,
}
[Serializable]
public enum SoundInterruptType {
	/// <summary>
	/// DontCare is 0, which makes it the default of a SoundInterruptType field.
	/// </summary>
	DontCare,
	Interrupt,
	DontInterrupt,
	DontInterruptButInterruptOthers,
}
[Serializable]
public enum SoundType {
	Music,
	SFX,
	Voice,
}
[Serializable]
public enum StatusIconType {
	none,
	build,
	upgrade,
	exchange,
	fire,
	happy,
	addworker,
}
[Serializable]
public enum UnitType {
	aerin,
	worker,
	griffin,
	tillian,
	mortess,
	taxman,
	counselor,
	soldier,
	doctor,
	/// <summary>
	/// Null is an ordinary member with value 9, not a C# null reference, while aerin at 0 is the
	/// default.
	/// </summary>
	Null,
}
[Serializable]
public enum WindowState {
	opened,
	closed,
	opening,
	closing,
}
[Serializable]
public enum doAfterClick {
	delete,
	hide,
	deactivate,
	nothing,
}
[Serializable]
public enum unitAnimTypes {
	stay,
	go,
	anim,
	rotate,
}
