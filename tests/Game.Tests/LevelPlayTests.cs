using System.Linq;
using UnityEngine;
using Xunit;
using UnityHost;
using Xunit.Abstractions;

public class LevelPlayTests : GameTest {
	readonly ITestOutputHelper o;
	public LevelPlayTests(ITestOutputHelper o) { this.o = o; }
	const string B = "/Level/Buildings/";
	static string C(string b) => B + b + "/_skins/prototype/_colliders/c0";

	void Load(string level) => Play("press /Map btnLevel " + level, "wait 1", "press /IntroController btnSkip", "wait 5", "click /Level/Background");

	[Fact]
	public void Probe() {
		Play("set /GameController GameController LevelName el4level3", "press /SceneController SetScene Loading", "wait 5", "click /Level/Background");
		var p = (BuildingPlace)BuildingsController.instance.Buildings.First(b => b is BuildingPlace);
		o.WriteLine(string.Join(",", p.buildingsComponent.Select(b => b.name)));
		Play("click " + C("BuildingPlace"));
		var et = (UnityEngine.EventSystems.EventTrigger)Host.Find("/iUI/root/buildPlaceUI/button").GetComponent(typeof(UnityEngine.EventSystems.EventTrigger));
		o.WriteLine(et.delegates.Count + " " + UIPanel_buildingPlace.instance.Buttons.Length);
		var go = Host.Find("/iUI/root/buildPlaceUI/button");
		o.WriteLine(string.Join(",", go.GetComponents<MonoBehaviour>().Select(m => m.GetType().Name)));
		Host.Click(go);
		o.WriteLine("res " + iUI.instance.Resources[0] + " wait " + p.WaitingFor);
		o.WriteLine(GameController.instance.reachableType + " " + p.selectedBuilding);
	}
}
