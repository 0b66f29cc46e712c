using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

// Level load and core play on the levels el4level1-3: jobs 7, 9, 10, 11, 12 and 13.
public class LevelPlayTests : GameTest {
	const string B = "/Level/Buildings/";
	static int[] Res => iUI.instance.Resources;
	static string Header => Host.Find("/iUI/root/InfoPanel/Header").GetComponent<TMPro.TextMeshPro>().text;

	[Fact]
	public void LevelLoadsFromTheMap() {
		Play("press /Map btnLevel el4level1", "wait 1", "press /IntroController btnSkip", "wait 5");
		Assert.Equal(Scene.Level, SceneController.instance.currentScene);
		Assert.Equal(new[] { "WorkerHouse", "restree", "restree", "Tree", "restree", "Main" }, BuildingsController.instance.Buildings.Select(b => b.name));
		Assert.IsType<WorkerHouse>(BuildingsController.instance.Buildings[0]);
		Assert.Equal(7, WayPointsController.instance.WayPoints.Length);
		Assert.Equal(10, Res[0]);
		Assert.NotNull(Host.Find("/Level/Env/forest_bush1"));
		Assert.Single(UnitsController.instance.Units(BuildingsController.instance.Buildings[0]));
	}

	[Fact]
	public void WorkerHarvestsATreeAndRefusalsShow() {
		PlayLevel("el4level1");
		Play(ClickOn("WorkerHouse"));
		Assert.Equal("Not enough resources", Header);
		Play(ClickOn("restree[3]"));
		Assert.Equal("No worker can get there", Header);
		Play(ClickOn("restree[1]"), "wait 12");
		Assert.Equal(15, Res[0]);
		Assert.Equal(2, BuildingsController.instance.Buildings.Count(b => b.name == "restree"));
		// The info of a tree beyond the screen's top edge is put against that edge at the size of its own text.
		Play("press /iUI/root/InfoPanel Show " + B + "restree[2]", "wait 1");
		var panel = (RectTransform)Host.Find("/iUI/root/InfoPanel").transform;
		Assert.Equal(384f, panel.position.y + panel.sizeDelta.y);
	}

	[Fact]
	public void OrdersWaitForAFreeWorkerAndCanBeCancelled() {
		PlayLevel("el4level1");
		Play(ClickOn("restree[1]"), ClickOn("restree[2]"));
		Assert.Equal("1", Host.Find(B + "restree[2]/stackNext/txt").GetComponent<TextMesh>().text);
		Play(ClickOn("restree[2]"));
		Assert.False(UnitStack.instance.InStack(BuildingsController.instance.Buildings[2]));
		Play(ClickOn("restree[2]"), "wait 25");
		Assert.Equal(20, Res[0]);
		Assert.Single(BuildingsController.instance.Buildings, b => b.name == "restree");
	}

	[Fact]
	public void AWorkerArrivingHomeTakesANewOrder() {
		PlayLevel("el4level3");
		// The order comes in the frame the builder has walked back to its house's road point.
		Play(ClickOn("BuildingPlace"), "click /iUI/root/buildPlaceUI/button", "wait 7.266667", ClickOn("restree"));
		Assert.Equal(Unit.WalkState.walk, UnitsController.instance.Units(BuildingsController.instance.Buildings[0])[0].walkState);
		Play("wait 12");
		Assert.Equal(25, Res[0]);
	}

	[Fact]
	public void WorkersStaffProducersAndDropsAreCollected() {
		PlayLevel("el4level2");
		Play(ClickOn("Farm"), ClickOn("Sawmill"), ClickOn("Berrybush"), ClickOn("ResGen"), "wait 25");
		Assert.True(Res[0] >= 65 && Res[1] >= 70 && Res[2] >= 2);
		Assert.True(Res[4] > 100);
		Assert.True(Res[5] >= 1);
		// The food task, short of its goal and never ticked, keeps its stroke as it was.
		Assert.Equal(Vector3.one, TasksController.instance.GetTask(0).go.transform.GetChild(0).localScale);
	}

	[Fact]
	public void AFarmTakesASecondWorkerAndSendsOneHomeFromItsPanel() {
		PlayLevel("el4level2");
		Play(ClickOn("Farm"), "wait 10", ClickOn("Farm"), "click /iUI/root/UI/btn_add", "wait 10");
		Assert.Equal("2", Text(B + "Farm/root/worker/count/0"));
		Play(ClickOn("Farm"), "click /iUI/root/UI/btn_del", "wait 10");
		Assert.False(Host.Find(B + "Farm/root/worker/count").activeSelf);
	}

	[Fact]
	public void BuildUpgradeAndDemolishOnAPlace() {
		PlayLevel("el4level3");
		Play(ClickOn("BuildingPlace"), "click /iUI/root/buildPlaceUI/button", "wait 10");
		var house = BuildingsController.instance.Buildings.First(b => b.name == "House");
		Assert.True(house.gameObject.activeSelf);
		Assert.Equal(20, Res[0]);
		Play(ClickOn("House"), "click /iUI/root/buildPlaceUI/button", "wait 8");
		Assert.Equal(1, house.Level);
		Assert.Equal(10, Res[0]);
		Play(ClickOn("House"), "click /iUI/root/buildPlaceUI/button(Clone)", "wait 12");
		Assert.Equal(30, Res[0]);
		Assert.True(BuildingsController.instance.Buildings.First(b => b is BuildingPlace).gameObject.activeSelf);
		// A worker house there; with the first worker at the market its worker fetches the wood, and the house is
		// demolished on the way home: the worker takes the wood to the town hall and is gone.
		Play(ClickOn("BuildingPlace"), "click /iUI/root/buildPlaceUI/button(Clone)[2]", "wait 10", ClickOn("WorkerHouse[2]"), "click /iUI/root/buildPlaceUI/button", "wait 10");
		Play(ClickOn("market"), "wait 1", "click /iUI/root/UIPanel/button", ClickOn("restree"), "wait 5", ClickOn("WorkerHouse[2]"), "click /iUI/root/buildPlaceUI/button(Clone)", "wait 8");
		Assert.Equal(25, Res[0]);
		Assert.Single(UnitsController.instance.GetAllUnits(UnitType.worker));
	}

	[Fact]
	public void MarketExchangesResources() {
		PlayLevel("el4level3");
		Play(ClickOn("market"), "wait 1", "click /iUI/root/UIPanel/button", "wait 9");
		Assert.Equal(20, Res[0]);
		Assert.Equal(5, Res[4] % 25);
	}

	[Fact]
	public void ACancelledExchangeAsksForItsChoiceAgain() {
		PlayLevel("el4level3");
		Play(ClickOn("restree"), ClickOn("market"), "wait 1", "click /iUI/root/UIPanel/button", ClickOn("market"), ClickOn("market"));
		Assert.False(UnitStack.instance.InStack(BuildingsController.instance.Buildings.First(b => b.name == "market")));
		Assert.True(Host.Find("/iUI/root/UIPanel/button").activeInHierarchy);
	}
}
