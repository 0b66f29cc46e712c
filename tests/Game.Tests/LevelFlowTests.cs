using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelFlowTests : GameTest {
	readonly ITestOutputHelper o;
	public LevelFlowTests(ITestOutputHelper o) { this.o = o; }

	void Load(string level, int difficulty = 1) =>
		Play("wait 3", "set /iUI iUI Difficult " + difficulty, "set /GameController GameController LevelName " + level,
			"press /SceneController SetScene Loading", "wait 8");

	static string C(string b) => "click /Level/Buildings/" + b + "/_skins/prototype/_colliders/c0";

	[Fact]
	public void Debug5() {
		Load("el4level5");
		Play("click /Level/Background");
		foreach (Unit u in Object.FindObjectsOfType(typeof(Unit))) o.WriteLine("unit " + u.GetType().Name + " home " + u.ownbuilding.name);
		foreach (var b in new[] { "bandit", "ill_master", "monster", "tyll", "TillianL1", "L12_placeForAerin", "Bank" }) {
			Play(C(b));
			o.WriteLine(b + " " + GameController.instance.reachableType);
		}
		Play("wait 10");
		foreach (var b in BuildingsController.instance.Buildings) o.WriteLine(b.name + " L" + b.Level);
		foreach (Unit u in Object.FindObjectsOfType(typeof(Unit))) o.WriteLine("unit " + u.GetType().Name + " " + u.GetType().GetProperty("CurrentState").GetValue(u));
	}
	[Fact]
	public void Debug6() {
		Load("el4level6");
		Play("click /Level/Background", C("Coffeemaker"), C("Shoemaker"), "wait 4");
		var t = BuildingsController.instance.Buildings.First(b => b.name == "tyll");
		o.WriteLine("fire " + t.Fire + " cost " + string.Join(",", t.Cost) + " res " + string.Join(",", iUI.instance.Resources));
		Play(C("tyll"));
		o.WriteLine("tyll " + GameController.instance.reachableType);
		Play("wait 6");
		o.WriteLine("fire " + t.Fire + " res " + string.Join(",", iUI.instance.Resources));
		foreach (var b in BuildingsController.instance.Buildings) o.WriteLine(b.name + " L" + b.Level);
		Play("wait 8");
		foreach (var b in BuildingsController.instance.Buildings) o.WriteLine(b.name + " L" + b.Level);
		Play(C("Coffeemaker"));
		o.WriteLine("x4 " + BonusController.instance.IsActiveBonus(BonusType.speedup_x4) + " haste " + BonusController.instance.IsActiveBonus(BonusType.haste));
		Play(C("Shoemaker"));
		o.WriteLine("x4 " + BonusController.instance.IsActiveBonus(BonusType.speedup_x4) + " haste " + BonusController.instance.IsActiveBonus(BonusType.haste));
		Play("wait 11");
		o.WriteLine("x4 " + BonusController.instance.IsActiveBonus(BonusType.speedup_x4) + " haste " + BonusController.instance.IsActiveBonus(BonusType.haste));
		foreach (var b in BuildingsController.instance.Buildings) o.WriteLine(b.name + " L" + b.Level+" "+b.GetType().Name);
	}
	[Fact]
	public void Debug() {
		Load("el4level4");
		o.WriteLine("tasks " + ((Task[])typeof(TasksController).GetField("_tasks", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(TasksController.instance)).Length + " click " + GameObject.Find("/ui_helper/ClickToStart"));
		Play("click /Level/Background", C("L04_river_bett"), "wait 8", C("L04BigRock"), "wait 6");
		foreach (var t in (Task[])typeof(TasksController).GetField("_tasks", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(TasksController.instance)) o.WriteLine(t.building + ":" + t.condition + " " + t.check);
		Play("wait 10");
		o.WriteLine("winner " + windowWinner.instance.windowState + " score " + ScoreController.instance.Score + " stars " + windowWinner.instance.stars);
	}
}
