using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using Xunit.Abstractions;
public class H6DebugTests : GameTest {
	readonly ITestOutputHelper o;
	public H6DebugTests(ITestOutputHelper o) { this.o = o; }
	void Load(string level) => Play("wait 3", "set /GameController GameController LevelName " + level, "press /SceneController SetScene Loading", "wait 8", "click /Level/Background");
	static string C(string b) => "click /Level/Buildings/" + b + "/_skins/prototype/_colliders/c0";
	void Dump() {
		foreach (var b in BuildingsController.instance.Buildings) {
			var anims = string.Join(",", b.GetComponentsInChildren(typeof(Animator), true).Cast<Animator>().SelectMany(a => a.played).Distinct());
			o.WriteLine(b.name + " L" + b.Level + " " + b.GetType().Name + " [" + anims + "]");
		}
		o.WriteLine("money " + ShopController.instance.money + " res " + string.Join(",", iUI.instance.Resources));
	}
	[Theory]
	[InlineData("el4level7", "catbox catbox_blue catbox_green catbox_red Mouse Mouse_blue Mouse_grey Mouse_red GhostDog Mechanism Foodbush Gold Arch")]
	[InlineData("el4level8", "L08_BrokenTower L09_tornBush BigBridge tavern theatre Pump Sluice L34_trient L08_BrokenTower Sluice Sluice Sluice")]
	[InlineData("el4level10", "L10_dam L10_zeppelin L10_zeppelin L10_zeppelin")]
	[InlineData("el4level40", "L40_stranger")]
	[InlineData("el4level5", "L05_oldman")]
	[InlineData("el4level6", "L06_flowerbed L06_kotel L06_flowerbed L06_kotel")]
	public void Objects(string level, string clicks) {
		Load(level);
		foreach (var c in clicks.Split(' ')) { Play(C(c)); o.WriteLine(c + " " + GameController.instance.reachableType); if (level != "el4level7") Play("wait 8"); }
		Play("wait 60");
		if (level == "el4level40") { Dump(); Play(C("L40_dragon"), "wait 10"); }
		Dump();
	}
}
