/*
 * Runs the level-complete window. An optional "well done" banner comes first. The window then
 * rates the run with one to three stars from the time used, records the result with the map, shows
 * a cup for three stars, starts looping fireworks and types out the score, resource and time rows
 * one after another. Show fixes the star count before the base show, and the coroutines started
 * when showing ends poll windowState and stop once it is closing. Hiding fades every cached
 * sprite, and OnWindowHideEnd then resets the rows, stars, animators and fireworks so the window
 * can be shown again.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

#pragma warning disable 1591

[Serializable]
public class windowWinner : ui_window {

	[NonSerialized]
	public static windowWinner instance;

	/// <summary>
	/// Reset to 0 on every Show.
	/// </summary>
	private int lineCounter = 0;

	public int stars = 0;

	public float letterPause = 0.05f;

	/// <summary>
	/// Holds the label text of the row currently being typed out by ShowWindowContent.
	/// </summary>
	public string word;
	/// <summary>
	/// Firework emitters looked up in Start. FireWorks and OnWindowHideEnd use them, so both must
	/// run after Start.
	/// </summary>
	private Transform f1;
	private Transform f2;
	private Transform f3;
	/// <summary>
	/// Every SpriteRenderer under the window, inactive ones included, cached once for the fade in
	/// HideSprites and the alpha reset in OnWindowHideEnd.
	/// </summary>
	private Component[] sprites;

	public override void Awake() {
		base.Awake();
		instance = this;
		int i = 0;
		Component[] particles = GetComponentsInChildren(typeof(ParticleSystem), true);
		// Puts each child particle system, inactive ones too, on the "ui" sorting layer at order
		// 3.
		for(int count = particles.Length; i < count; i ++) {
			((ParticleSystem) particles[i]).renderer.sortingLayerName = "ui";
			((ParticleSystem) particles[i]).renderer.sortingOrder = 3;
		}
		sprites = GetComponentsInChildren(typeof(SpriteRenderer), true);
	}

	public override void Start() {
		base.Start();
		f1 = transform.FindChild("winner_fireworks1");
		f2 = transform.FindChild("winner_fireworks2");
		f3 = transform.FindChild("winner_fireworks3");
	}

	public virtual void FitButtons() {
		Transform ok = transform.FindChild("window/footer/button_ok");
		Transform replay = transform.FindChild("window/footer/button_replay");
		ui_button okButton = (ui_button) ok.GetComponent(typeof(ui_button));
		ui_button replayButton = (ui_button) replay.GetComponent(typeof(ui_button));
		tk2dTextMesh okText = (tk2dTextMesh) ok.FindChild("text").GetComponent(typeof(tk2dTextMesh));
		tk2dTextMesh replayText = (tk2dTextMesh) replay.FindChild("text").GetComponent(typeof(tk2dTextMesh));
		// Each button is first sized to its label's estimated width plus 10 units.
		okButton.width = (int) (okText.GetEstimatedMeshBoundsForString(okText.text).size.x + 10F);
		replayButton.width = (int) (replayText.GetEstimatedMeshBoundsForString(replayText.text).size.x + 10F);
		okButton.SetSize();
		replayButton.SetSize();
		// Each button takes its width plus 84, and the remaining space is split in three between
		// the two edges and the middle. Example: a window 800 wide with buttons 100 and 120 gives
		// 388 used and padding 137, so ok centres at -171 and replay at 161.
		int buttonsWidth = okButton.width + 84 + replayButton.width + 84;
		int width = base.width;
		int padding = (width - buttonsWidth) / 3;
		int x = -width / 2 + padding + (okButton.width + 84) / 2;
		Vector3 okPosition = ok.localPosition;
		okPosition.x = x;
		ok.localPosition = okPosition;
		int x2 = width / 2 - padding - (replayButton.width + 84) / 2;
		Vector3 replayPosition = replay.localPosition;
		replayPosition.x = x2;
		replay.localPosition = replayPosition;
	}

	public virtual void Restart() {
		Hide();
		// Hides first, then switches to the loading scene.
		SceneController.instance.SetScene(Scene.Loading);
	}

	public virtual void LoadLevel() {
	}


#region Cup

	/// <summary>
	/// Stops the level music and shows the sibling "WellDone" banner for 4.5 seconds. It then
	/// switches to victory music and opens this window.
	/// </summary>
	public virtual IEnumerator ShowWellDone() {
		CallSound.instance.StopLevelMusic();
		bgMusic.inst.play("level_finish");
		transform.parent.FindChild("WellDone").active = true;
		yield return new WaitForSeconds(4.5f);
		transform.parent.FindChild("WellDone").active = false;
		bgMusic.inst.play("level_victory");
		Show();
	}

	public override void Show() {
		// Stars come from the fraction of the time limit used, compared against Star2 and Star1
		// percentages. Example: with limit 100, Star2 50 and Star1 80, using 30 gives 3 stars, 60
		// gives 2 and 85 gives 1.
		stars = ((TimerController.instance.TimeCurrent / TimerController.instance.TimeLimit) >= (TimerController.instance.Star2 / 100F)) ? (((TimerController.instance.TimeCurrent / TimerController.instance.TimeLimit) >= (TimerController.instance.Star1 / 100F)) ? 1 : 2) : 3;
		int currentLevel = 0;
		// Reads the characters after the first eight of the level name as a number. Any failure
		// leaves it at 0.
		try { currentLevel = Convert.ToInt32(GameController.instance.LevelName.Substring( 8 )); } catch { }
		lineCounter = 0;
		// The star count is set before base.Show, so anything that call triggers sees this run's
		// value.
		base.Show();
	}

	public override void Hide() {
		// Victory music started by ShowWellDone stops whenever the window hides.
		bgMusic.inst.stop("level_victory");
		base.Hide();
	}

	public virtual void Ok() {
		Hide();
		// Two named levels end in an intro-scene outro, when it ships. Every other level returns to the map.
		if (GameController.instance.LevelName == "mslevel40" && IntroController.instance.isPlayable("outro")) {
			SceneController.instance.SetScene(Scene.Intro);
		} else if(GameController.instance.LevelName == "el4celevel10" && IntroController.instance.isPlayable("OutroCE")) {
			SceneController.instance.SetScene(Scene.Intro);
		} else {
			SceneController.instance.SetScene(Scene.Map);
		}
	}

	public virtual object Cup {
		set {
			// The boxed value is unboxed as a bool and toggles the cup, its light, its stroke and
			// its particles together.
			transform.FindChild("window/content/up/cup_anim/cup_light").active = RuntimeServices.UnboxBoolean(value);
			transform.FindChild("window/content/up/cup_anim/cup").active = RuntimeServices.UnboxBoolean(value);
			transform.FindChild("window/content/up/cup_anim/light_stroke").active = RuntimeServices.UnboxBoolean(value);
			transform.FindChild("window/content/up/cup_anim/cup_anim_particles").active = RuntimeServices.UnboxBoolean(value);
			Animator cup = (Animator) transform.FindChild("window/content/up/cup_anim").GetComponent(typeof(Animator));
			cup.enabled = true;
			cup.Play("cup_anim");
			// The cup animation is started but frozen at speed 0, so it sits on its first frame
			// until PlayCup sets speed 1, which happens only for three stars.
			cup.speed = 0F;
		}
	}

	public virtual void PlayCup() {
		if (stars == 3) ((Animator) transform.FindChild("window/content/up/cup_anim").GetComponent(typeof(Animator))).speed = 1F;
	}

	public override void OnWindowShowBegin() {
		Cup = stars == 3;
	}

	public override void OnWindowShowEnd() {
		// Both coroutines keep running until windowState becomes closing.
		StartCoroutine_Auto(FireWorks());
		StartCoroutine_Auto(ShowWindowContent());
	}


#endregion Cup
#region ShowContent

	public virtual IEnumerator ShowWindowContent() {
		Text t = null;
		Transform total = null;
		int outTotal = 0;
		int res = ScoreController.instance.Score;
		outTotal += res;
		int[] reses = iUI.instance.Resources;
		// Adds the six resource entries and multiplies them by 10. Example: score 1200, resources
		// summing to 7 and 35 seconds left give 1200 + 70 + 350 = 1620.
		int resourceBonus=reses[0]+reses[1]+reses[2]+reses[3]+reses[4]+reses[5];
		resourceBonus*=10;
		outTotal += resourceBonus;
		// The time bonus is 0 on difficulty 0 or after a continued game. Otherwise it is the
		// unused seconds, rounded, then multiplied by 10.
		int time = ((iUI.instance.Difficult == 0) || TimerController.instance.GameContinue)==true?0:(int) Math.Round((double) (TimerController.instance.TimeLimit - TimerController.instance.TimeCurrent));
		time*=10;
		outTotal += time;
		// Those two cases record 0 stars with the map. Otherwise the earned stars are recorded and
		// revealed half a second apart.
		if (iUI.instance.Difficult == 0 || TimerController.instance.GameContinue) MapController.instance.UpdateInfo(GameController.instance.LevelName, 0, outTotal);
		if (iUI.instance.Difficult > 0 && !TimerController.instance.GameContinue) {
			MapController.instance.UpdateInfo(GameController.instance.LevelName, stars, outTotal);
			transform.FindChild("window/content/up/Stars/01").active = stars >= 1;
			yield return new WaitForSeconds(0.5F);
			transform.FindChild("window/content/up/Stars/02").active = stars >= 2;
			yield return new WaitForSeconds(0.5F);
			transform.FindChild("window/content/up/Stars/03").active = stars >= 3;
		}
		int showCounter = 1;
		Transform lParticle = transform.FindChild("window/content/up/particles_line");
		// Shows up to three rows in order: total score, resource bonus, time bonus. It stops early
		// if the window starts closing.
		while ((showCounter < 4) && (windowState != WindowState.closing)) {
			int step = showCounter;
			if (step == 1) {
				total = transform.FindChild("window/content/up/TotalScores");
				t = (Text) total.GetComponent(typeof(Text));
				// The row's designed label is saved in word and cleared so it can be retyped
				// letter by letter.
				word = t.text;
				t.text = string.Empty;
				total.gameObject.SetActive(true);
				lParticle.position = total.position;
			} else if (step == 2) {
				total = transform.FindChild("window/content/up/TotalRes");
				t = (Text) total.GetComponent(typeof(Text));
				word = t.text;
				t.text = string.Empty;
				total.gameObject.SetActive(true);
				lParticle.position = total.position;
			} else if (step == 3) {
				total = transform.FindChild("window/content/up/TotalTime");
				t = (Text) total.GetComponent(typeof(Text));
				word = t.text;
				t.text = string.Empty;
				total.gameObject.SetActive(true);
				lParticle.position = total.position;
			}
			float tmr = 0F;
			float arc1 = lParticle.localPosition.x;
			// The line particle sweeps 360 units right from where it starts.
			float arc2 = arc1 + 360;
			lParticle.gameObject.SetActive(true);
			((ParticleSystem) lParticle.GetComponent(typeof(ParticleSystem))).Play();
			int i = 0;
			char[] letters = word.ToCharArray();
			while ((tmr < 1) && (windowState != WindowState.closing)) {
				// tmr reaches 1 after about half a second. Each frame moves the particle along and
				// appends one more letter of word.
				tmr += (Time.deltaTime * 2F);
				Vector3 lp = lParticle.localPosition;
				lp.x = Mathf.Lerp(arc1, arc2, tmr);
				lParticle.localPosition = lp;
				if (i < letters.Length) {
					string letter = letters[i].ToString();
					t.text = t.text + letter;
				}
				i ++;
				yield return null;
			}
			tmr = 0F;
			// After typing, the row's first child shows the value: the whole total on row 1, then
			// the resource bonus, then the time bonus.
			total.GetChild(0).gameObject.SetActive(true);
			Text resT = (Text) (total.GetChild(0).GetComponent(typeof(Text)));
			resT.text = "0";
			if (showCounter == 1) {
				resT.text = outTotal.ToString();
			} else if (showCounter == 2) {
				resT.text = resourceBonus.ToString();
			} else if (showCounter == 3) {
				resT.text = time.ToString();
			}
			showCounter ++;
			yield return null;
		}
		((ParticleSystem) lParticle.GetComponent(typeof(ParticleSystem))).Stop();
	}

	public virtual void AnimLine() {
		print("1");
	}
#endregion ShowContent

	/// <summary>
	/// Waits tmr seconds and then activates t. It does nothing at all when show is false.
	/// </summary>
	public virtual IEnumerator NewAnimStar(Transform t, float tmr, bool show) {
		if(!show) yield break;
		yield return new WaitForSeconds(tmr);
		t.active = true;
	}

	public override void OnWindowHideBegin() {
		StartCoroutine_Auto(HideSprites());
	}

	/// <summary>
	/// The star and cup animators are turned off before the fade.
	/// </summary>
	public virtual IEnumerator HideSprites() {
		float time_begin = Time2.realtimeSinceStartup;
		float tmr = 0;
		Component[] anims = transform.FindChild("window/content/up/Stars").GetComponentsInChildren(typeof(Animator), true);
		int i = 0;
		for (int count = anims.Length; i < count; i ++) ((Animator) anims[i]).enabled = false;
		((Animator) transform.FindChild("window/content/up/cup_anim").GetComponent(typeof(Animator))).enabled = false;
		while(tmr < 1) {
			// Elapsed Time2 time times 4, so the fade completes in about a quarter of a time unit.
			// Each frame lerps from the current alpha toward 0, so the fade compounds.
			tmr = (Time2.realtimeSinceStartup - time_begin) * 4F;
			int j = 0;
			Component[] spr = sprites;
			int spriteCount = spr.Length;
			while (j < spriteCount) {
				Color color = ((SpriteRenderer) spr[j]).color;
				color.a = Mathf.Lerp(color.a, 0, tmr);
				((SpriteRenderer) spr[j]).color = color;
				j++;
			}
			yield return null;
		}
	}

	public virtual void HideStars() {
	}

	public override void OnWindowHideEnd() {
		transform.FindChild("window/content/up/particles_line").gameObject.SetActive(false);
		transform.FindChild("window/content/up/TotalScores").active = false;
		transform.FindChild("window/content/up/TotalRes").active = false;
		transform.FindChild("window/content/up/TotalTime").active = false;
		transform.FindChild("window/content/up/TotalScores").GetChild(0).active = false;
		transform.FindChild("window/content/up/TotalRes").GetChild(0).active = false;
		transform.FindChild("window/content/up/TotalTime").GetChild(0).active = false;
		Component[] anims = transform.FindChild("window/content/up/Stars").GetComponentsInChildren(typeof(Animator), true);
		int i = 0;
		for (int count = anims.Length; i < count; i ++) ((Animator) anims[i]).enabled = true;
		((Animator) transform.FindChild("window/content/up/cup_anim").GetComponent(typeof(Animator))).enabled = true;
		int j = 0;
		Component[] spr = sprites;
		int spriteCount = spr.Length;
		while (j < spriteCount) {
			// Only sprites whose parent or grandparent is "cup_anim" get their alpha put back to
			// 1.
			if(((SpriteRenderer) spr[j]).transform.parent.name == "cup_anim" || ((SpriteRenderer) spr[j]).transform.parent.parent.name == "cup_anim") {
				Color color = ((SpriteRenderer) spr[j]).color;
				color.a = 1;
				((SpriteRenderer) spr[j]).color = color;
			}
			j++;
		}
		// Star objects go back to hidden so ShowWindowContent can reveal them again next time.
		transform.FindChild("window/content/up/Stars/01").gameObject.SetActive(false);
		transform.FindChild("window/content/up/Stars/02").gameObject.SetActive(false);
		transform.FindChild("window/content/up/Stars/03").gameObject.SetActive(false);
		f1.active = false;
		f2.active = false;
		f3.active = false;
	}

#region Fireworks

	/// <summary>
	/// Fires the three emitters 50 particles each, one second apart, each with a firework sound.
	/// Until the window closes it then relaunches any emitter whose particles have all died.
	/// </summary>
	public virtual IEnumerator FireWorks() {
		f1.active = true;
		f2.active = true;
		f3.active = true;
		ParticleSystem p1 = (ParticleSystem) f1.GetComponent("ParticleSystem");
		ParticleSystem p2 = (ParticleSystem) f2.GetComponent("ParticleSystem");
		ParticleSystem p3 = (ParticleSystem) f3.GetComponent("ParticleSystem");
		p1.Emit(50);
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1F);
		p2.Emit(50);
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1F);
		p3.Emit(50);
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1F);
		int fireworkCounter = 3;
		while (windowState != WindowState.closing) {
			if (p1.particleCount == 0) {
				// Random integer position with x in -600..599 and y in -250..249.
				f1.position = new Vector3((float) UnityEngine.Random.Range(-600, 600), (float) UnityEngine.Random.Range(-250, 250), 0f);
				p1.Emit(50);
				bgMusic.inst.playforce("firework");
			}
			if (p2.particleCount == 0){
				f2.position = new Vector3((float) UnityEngine.Random.Range(-600, 600), (float) UnityEngine.Random.Range(-250, 250), 0f);
				p2.Emit(50);
				bgMusic.inst.playforce("firework");
			}
			if (p3.particleCount == 0){
				f3.position = new Vector3((float) UnityEngine.Random.Range(-600, 600), (float) UnityEngine.Random.Range(-250, 250), 0f);
				p3.Emit(50);
				bgMusic.inst.playforce("firework");
			}
			yield return null;
		}
		// Emitters are hidden once the window starts closing. OnWindowHideEnd hides them again as
		// well.
		f1.active = false;
		f2.active = false;
		f3.active = false;
	}
#endregion Fireworks
	public virtual void Shake() {
		// Plays the "shake" state on the Animator of the window's first child.
		Transform window = transform.GetChild(0);
		Animator a = (Animator) window.GetComponent(typeof(Animator));
		a.Play("shake");
	}
}
