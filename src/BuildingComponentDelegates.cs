// Hook types of BuildingComponent (fields UpdateState, UpdateLevel, Delete, OwnEditor, InfoProgressHook).
public delegate void UpdateState_d();
public delegate void UpdateLevel_d();
public delegate void Del_d();
public delegate void OwnEditor_d();
public delegate void InfoProgressHook_d(UnityEngine.UI.Slider slider);
