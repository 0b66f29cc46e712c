/*
 * In-game menu whose buttons either open another window over it or change the scene. Map and Exit
 * set the scene before hiding, while Replay hides first and then loads the Loading scene. Options,
 * game mode and records leave this window open.
 */
using System;

[Serializable]
public class windowInGameMenu : ui_window
{
	[NonSerialized]
	public static windowInGameMenu instance;

	public windowInGameMenu()
	{
	}

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override void Show()
	{
		// Input stays locked to this window until Hide.
		clickManager.instance.Lock(transform);
		base.Show();
	}

	public override void Hide()
	{
		clickManager.instance.Unlock();
		base.Hide();
	}

	public virtual void Resume()
	{
		Hide();
	}

	public virtual void Map()
	{
		SceneController.instance.SetScene(Scene.Map);
		Hide();
	}

	public virtual void Options()
	{
		windowOptions.instance.Show();
	}

	public virtual void GameMode()
	{
		windowMode.instance.Show();
	}

	public virtual void Records()
	{
		windowTableOfRecords.instance.Show();
	}

	public virtual void Replay()
	{
		Hide();
		SceneController.instance.SetScene(Scene.Loading);
	}

	public virtual void Exit()
	{
		SceneController.instance.SetScene(Scene.MainMenu);
		Hide();
	}
}
