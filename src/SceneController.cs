/*
 * Runs the game's screen flow by switching between scene roots, such as the menu, map, loading,
 * intro, video, logo, shop and survey, plus the in-level UI. The SetScene coroutine first tells
 * the outgoing controller it is closing. Unless the switch is fast, it then fades a full-screen
 * sprite in while nudging the old root's scale. Next it activates only the new scene's root,
 * updates currentScene and fades the sprite back out. The fade coroutine reports its progress
 * through the shared fadeTime field, which is -1 once a fade has finished, and the transition
 * polls it each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SceneController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; other scripts reach the scene switcher through this field.
	/// </summary>
	public static SceneController instance;

	/// <summary>
	/// Starts as undefined, which matches no case in the close switches, so the first transition
	/// closes nothing.
	/// </summary>
	public Scene currentScene = Scene.undefined;
	/// <summary>
	/// Each root below is cached on first use as the first child of that controller's singleton.
	/// The `!` test uses Unity's object check, so a destroyed cached transform is looked up again.
	/// </summary>
	Transform _root_mainmenu;
	public virtual Transform root_mainmenu
	{
		get {
			if(!_root_mainmenu)
				_root_mainmenu = MenuController.instance.transform.GetChild(0);
			
			return _root_mainmenu;
		}
	}
	Transform _root_map;
	public virtual Transform root_map
	{
		get {
			if(!_root_map)
				_root_map = MapController.instance.transform.GetChild(0);
			
			return _root_map;
		}
	}
	Transform _root_ui;
	Transform _root_loading;
	public virtual Transform root_loading
	{
		get {
			if(!_root_loading)
				_root_loading = LoadingController.instance.transform.GetChild(0);
			
			return _root_loading;
		}
	}
	Transform _root_intro;
	public virtual Transform root_intro
	{
		get {
			if(!_root_intro)
				_root_intro = IntroController.instance.transform.GetChild(0);
			
			return _root_intro;
		}
	}
	Transform _root_video;
	public virtual Transform root_video
	{
		get {
			if(!_root_video)
				_root_video = VideoController.instance.transform.GetChild(0);
			
			return _root_video;
		}
	}
	Transform _root_logo;
	public virtual Transform logo_intro
	{
		get {
			if(!_root_logo)
				_root_logo = LogoController.instance.transform.GetChild(0);
			
			return _root_logo;
		}
	}
	Transform _root_ce;
	public virtual Transform root_ce
	{
		get {
			if(!_root_ce)
				_root_ce = CEController.instance.transform.GetChild(0);
			
			return _root_ce;
		}
	}
	Transform _root_moregames;
	public virtual Transform root_moregames
	{
		get {
			if(!_root_moregames)
				_root_moregames = MoreGamesController.instance.transform.GetChild(0);
			
			return _root_moregames;
		}
	}
	Transform _root_shop;
	public virtual Transform root_shop
	{
		get {
			if(!_root_shop)
				_root_shop = ShopController.instance.transform.GetChild(0);
			
			return _root_shop;
		}
	}
	Transform _root_survey;
	public virtual Transform root_survey
	{
		get {
			if(!_root_survey)
				_root_survey = SurveyController.instance.transform.GetChild(0);
			
			return _root_survey;
		}
	}
		#region Lifecycle Methods

		/// <summary>
		/// Finds the fade sprite under the iUI root's child named "fade". fadeIn needs it on every
		/// non-fast transition.
		/// </summary>
		public virtual void Awake()
		{
			// Allow access to SceneController from other parts of the game
			instance = this;
			fadeObject = (SpriteRenderer)iUI.instance.root.transform.FindChild("fade").GetComponent(typeof(SpriteRenderer));
		}

	/// <summary>
	/// Picks the first scene from GameModes: logo first, then video, otherwise the main menu. Each
	/// choice uses fast mode, so the game opens with no fade.
	/// </summary>
	public virtual void Start()
	{

		// Set the initial scene of the game
		if(GameModes.instance.showLogo)
			SetScene(Scene.Logo, true);
		else if(GameModes.instance.showVideo)
		{
			SetScene(Scene.Video, true);
		}
		else
			SetScene(Scene.MainMenu, true);
		// Assigned only after the initial transition has run. That fast transition never yields,
		// so it finishes inside the SetScene call above.
		clickToStart = ui_helper.instance.transform.FindChild("ClickToStart");
	}

		#endregion

		#region General Scene Methods

		/// <summary>
		/// Processes all the Scene data and updates all other systems with the new data

		/// </summary>
		/// <param name="scene">The new scene to load</param>
	public virtual void SetScene(Scene scene)
	{
		// The overload with no speed flag always fades and passes no fade callbacks.
		StartCoroutine(SetScene(scene, false, null, null));
	}

	public virtual void SetScene(Scene scene, bool fast)
	{
		StartCoroutine(SetScene(scene, fast, null, null));
	}
	
	/// <summary>
	/// Holds the progress of the running fade (0 to about 1), or -1 once it ends. It is written by
	/// fadeIn and polled by SetScene.
	/// </summary>
	float fadeTime;
	SpriteRenderer fadeObject;

		/// <summary>
		/// The two Action parameters are never invoked here. The order is close-begin, fade to
		/// opaque, close-end, activate the new roots, update currentScene, fade back to clear, then
		/// open-end.
		/// </summary>
		public virtual IEnumerator SetScene(Scene scene, bool fast, System.Action<float> funcFadeIn, System.Action<float> funcFadeOut)
		{
			
			Scene prevscene = currentScene;
			
			// Going to the map is redirected to the survey when survey mode is on and the map
			// reports it open, unless the player is coming from the main menu. The redirect starts
			// its own non-fast transition, and this one stops before touching any state.
			if(scene == Scene.Map && GameModes.instance.Survey && MapController.instance.SurveyOpen && prevscene != Scene.MainMenu)
			{
					SetScene(Scene.Survey);
					yield break;
			}
			
			switch(prevscene)
			{
				case Scene.MainMenu: MenuController.instance.OnCloseBegin(); break;
				case Scene.Map: MapController.instance.OnCloseBegin(); break;
				case Scene.Loading: LoadingController.instance.OnCloseBegin(); break;
				// A level has no close hooks. Its music, UI effects and click-to-start prompt are
				// shut off only when the target is a different scene, so reloading a level keeps
				// them running.
				case Scene.Level: 
					if(prevscene != scene)
					{
						CallSound.instance.StopLevelMusic();
						iUI.instance.TurnOffUIEffects();
						clickToStart.active = false;
					}
				break;
				case Scene.Intro: IntroController.instance.OnCloseBegin(); break;
				case Scene.Video: VideoController.instance.OnCloseBegin(); break;
				case Scene.Logo: LogoController.instance.OnCloseBegin(); break;
				case Scene.CE: CEController.instance.OnCloseBegin(); break;
				case Scene.MoreGames: MoreGamesController.instance.OnCloseBegin(); break;
				case Scene.Shop: ShopController.instance.OnCloseBegin(); break;
				case Scene.Survey: SurveyController.instance.OnCloseBegin(); break;
			}


		if(!fast)
		{
			// StartCoroutine runs fadeIn up to its first yield, which sets fadeTime above 0 right
			// away. Without that, a -1 left by an earlier fade would end this wait loop at once.
			StartCoroutine(fadeIn(true));
			while(fadeTime!=-1)
			{
				// While the screen darkens, the current menu or map root is scaled by fade_from_*.
				// Other scenes just wait.
				if(currentScene == Scene.MainMenu)
					fade_from_mainmenu(fadeTime);
				else
				if(currentScene == Scene.Map)
					fade_from_map(fadeTime);
				
				yield return null;
			}
		}


			// Level and scenes with no close-end hook fall through with no call.
			switch(prevscene)
			{
				case Scene.MainMenu: MenuController.instance.OnCloseEnd(); break;
				case Scene.Map: MapController.instance.OnCloseEnd(); break;
				case Scene.Loading: LoadingController.instance.OnCloseEnd(); break;
				case Scene.Intro: IntroController.instance.OnCloseEnd(); break;
				case Scene.Video: VideoController.instance.OnCloseEnd(); break;
				case Scene.Logo: LogoController.instance.OnCloseEnd(); break;
				case Scene.CE: CEController.instance.OnCloseEnd(); break;
				case Scene.MoreGames: MoreGamesController.instance.OnCloseEnd(); break;
				case Scene.Shop: ShopController.instance.OnCloseEnd(); break;
				case Scene.Survey: SurveyController.instance.OnCloseEnd(); break;
			}
			
			// In every case, exactly one scene root is turned on and every other root is turned
			// off. Level instead turns on the in-level UI and turns off every root. Each
			// activate_*(true) also fires that controller's OnOpenBegin while the screen is still
			// covered.
			switch(scene)
			{
			case Scene.MainMenu:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(true);
				activate_loading(false);
				activate_intro(false); 
				activate_video(false);				
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Map:
				activate_ui(false);
				activate_map(true);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false); 
				activate_video(false);				
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Level:
				activate_ui(true);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Loading:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(true);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Intro:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(true);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Video:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(true);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Logo:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(true);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.CE:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(true);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.MoreGames:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(true);				
				activate_shop(false);				
				activate_survey(false);				
				break;
			case Scene.Shop:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(true);				
				activate_survey(false);				
				break;
			case Scene.Survey:
				activate_ui(false);
				activate_map(false);
				activate_mainmenu(false);
				activate_loading(false);
				activate_intro(false);
				activate_video(false);
				activate_logo(false);				
				activate_ce(false);				
				activate_moregames(false);				
				activate_shop(false);				
				activate_survey(true);				
				break;
			}

			// This must run before currentScene is overwritten, because it still compares against
			// the scene being left. The game is reset only when a level is actually exited.
			if(currentScene == Scene.Level && scene != Scene.Level)
				GameController.instance.Reset();
			
			currentScene = scene;


		if(!fast)
		{
			// Same start-up rule as the first fade. Here the sprite's alpha runs from 1 down to 0,
			// and the new menu or map root settles from a scale of 1.01 back to 1.0.
			StartCoroutine(fadeIn(false));
			while(fadeTime!=-1)
			{
				if(currentScene == Scene.MainMenu)
					fade_to_mainmenu(fadeTime);
				else
				if(currentScene == Scene.Map)
					fade_to_map(fadeTime);

				yield return null;
			}
		}

			// Intro has no open-end hook. Level starts the game's ready sequence as a separate
			// coroutine, so this transition can end without waiting for it.
			switch(scene)
			{
				case Scene.MainMenu: MenuController.instance.OnOpenEnd(); break;
				case Scene.Map: MapController.instance.OnOpenEnd(); break;
				case Scene.Level: StartCoroutine(GameController.instance.ReadyToStartGame()); break;
				case Scene.Loading: LoadingController.instance.OnOpenEnd(); break;
				case Scene.Logo: LogoController.instance.OnOpenEnd(); break;
				case Scene.Video: VideoController.instance.OnOpenEnd(); break;
				case Scene.CE: CEController.instance.OnOpenEnd(); break;
				case Scene.MoreGames: MoreGamesController.instance.OnOpenEnd(); break;
				case Scene.Shop: ShopController.instance.OnOpenEnd(); break;
				case Scene.Survey: SurveyController.instance.OnOpenEnd(); break;
			}
			
		}
			#endregion
		#region Activate controls
	/// <summary>
	/// The bonuses panel is hidden whenever act is false, but it is shown only when BonusController
	/// holds at least one bonus. buildingSelect is hidden on both activation and deactivation.
	/// </summary>
	public virtual void activate_ui(bool act)
	{
		if(!act || BonusController.instance.Bonuses.Length>0)
			iUI.instance.root.transform.FindChild("bonuses").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("upperPanel").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("inventory").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("CraftingPanel").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("time").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("InfoPanel").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("dialogue").gameObject.SetActive(act);
		iUI.instance.root.transform.FindChild("buildingSelect").gameObject.SetActive(false);
	}

	/// <summary>
	/// Each activate_* method toggles its root and calls OnOpenBegin only when activating.
	/// Deactivation never calls a close hook, because SetScene sends those separately.
	/// </summary>
	public virtual void activate_mainmenu(bool act)
	{
		root_mainmenu.gameObject.SetActive(act);
		if(act)
			MenuController.instance.OnOpenBegin();
	}

	public virtual void activate_map(bool act)
	{
		root_map.gameObject.SetActive(act);
		if(act)
			MapController.instance.OnOpenBegin();
	}

	public virtual void activate_loading(bool act)
	{
		root_loading.gameObject.SetActive(act);
		if(act)
			LoadingController.instance.OnOpenBegin();
	}

	public virtual void activate_intro(bool act)
	{
		root_intro.gameObject.SetActive(act);
		if(act)
			IntroController.instance.OnOpenBegin();
	}

	public virtual void activate_video(bool act)
	{
		root_video.gameObject.SetActive(act);
		if(act)
			VideoController.instance.OnOpenBegin();
	}
	
	/// <summary>
	/// logo_intro resolves the logo controller's root, despite its name.
	/// </summary>
	public virtual void activate_logo(bool act)
	{
		logo_intro.gameObject.SetActive(act);
		if(act)
			LogoController.instance.OnOpenBegin();
	}

	public virtual void activate_ce(bool act)
	{
		root_ce.gameObject.SetActive(act);
		if(act)
			CEController.instance.OnOpenBegin();
	}

	public virtual void activate_moregames(bool act)
	{
		root_moregames.gameObject.SetActive(act);
		if(act)
			MoreGamesController.instance.OnOpenBegin();
	}

	public virtual void activate_shop(bool act)
	{
		root_shop.gameObject.SetActive(act);
		if(act)
			ShopController.instance.OnOpenBegin();
	}

	public virtual void activate_survey(bool act)
	{
		root_survey.gameObject.SetActive(act);
		if(act)
			SurveyController.instance.OnOpenBegin();
	}
#endregion
	#region SCENE FADING
	/// <summary>
	/// Mathf.SmoothStep clamps t to 0..1, so a time overshooting 1 still gives 1.01. For example,
	/// time 0.5 gives a scale of 1.005.
	/// </summary>
	public virtual void fade_from_mainmenu(float time)
	{
		float f = Mathf.SmoothStep(1.0f, 1.01f, time);

		root_mainmenu.localScale = new Vector3(f, f, 1);
	}

	/// <summary>
	/// This is the reverse curve: time 0 gives 1.01, and time 1 or more gives the resting scale of
	/// 1.0.
	/// </summary>
	public virtual void fade_to_mainmenu(float time)
	{
		float f = Mathf.SmoothStep(1.01f, 1.0f, time);

		root_mainmenu.localScale = new Vector3(f, f, 1);
	}

	public virtual void fade_from_map(float time)
	{
		float f = Mathf.SmoothStep(1.0f, 1.01f, time);
		
		root_map.localScale = new Vector3(f, f, 1);
	}
	
	public virtual void fade_to_map(float time)
	{
		float f = Mathf.SmoothStep(1.01f, 1.0f, time);
		
		root_map.localScale = new Vector3(f, f, 1);
	}
	
	Transform clickToStart;
	/// <summary>
	/// The sprite is shown before fading in and hidden only after fading out, so it blocks the view
	/// for the whole gap between the two halves. The fadeIn(false) half starts from an already
	/// visible sprite.
	/// </summary>
	public virtual IEnumerator fadeIn(bool show)
	{
		if(show)
			fadeObject.gameObject.SetActive(true);
		
			float tmr = 0;
			while(tmr<1)
			{
				// The timer advances at twice the game's delta time, so each half lasts about half
				// a second. For example, at a delta of 0.1 the steps are 0.2, 0.4, up to 1.0,
				// which is five frames.
				tmr += Time2.deltaTime * 2;
				fadeTime = tmr;
				// When showing, alpha equals tmr. When hiding, alpha is 1 − tmr, so at tmr 0.4 the
				// sprite is 0.6 opaque.
				float a = show==false ? 1-tmr : tmr;
				Color color = fadeObject.color;
				color.a = a;
				fadeObject.color = color;
				yield return null;
			}
			// Marks the fade as done for SetScene's polling loop. Without this line, the loop
			// would never exit.
			fadeTime = -1;
			
		
		if(!show)
			fadeObject.gameObject.SetActive(false);
	}
		#endregion
}
