using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using Xunit.Abstractions;
public class SlipsProbe : GameTest {
	readonly ITestOutputHelper o;
	public SlipsProbe(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Probe() {
		Play("wait 3", "set /iUI iUI Difficult 1", "set /GameController GameController LevelName el4level33",
			"press /SceneController SetScene Loading", "wait 8", "click /Level/Background", "wait 1");
		var m = BuildingsController.instance.Buildings.First(b => b.building.Name == "market");
		UIPanel_exchange.instance.ShowUI(m); Host.Frames(2);
		var p = Host.Find("/iUI/root/UIPanel").transform;
		o.WriteLine("children " + p.childCount + " " + p.GetChild(0).name + " " + p.GetChild(1).name + " active " + p.gameObject.activeSelf);
		Host.Click(p.GetChild(1).gameObject);
		o.WriteLine("sel " + (m.selectedResource == null ? "null" : string.Join(",", m.selectedResource.Give)) + " active " + p.gameObject.activeSelf);
		Host.Seconds(15);
		o.WriteLine("res " + string.Join(",", iUI.instance.Resources));
	}
}
