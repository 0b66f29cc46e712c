// Items and crafting: items got from buildings into the inventory and spent; recipes at Tillian's house, the crafting panel and multy-item sets.
using System;
using UnityEngine;
using UnityHost;
using Xunit;

public class ItemsTests : GameTest {
	[Fact]
	public void Debug() {
		Console.WriteLine("RES0 " + Res.instance.multyItem.activeSelf + " " + Res.instance.Message.activeSelf+ " " + Res.instance.prefabGold.activeSelf);
		Play("wait 3", "set /GameController GameController LevelName el4level21", "press /SceneController SetScene Loading", "wait 5");
		var r = Res.instance;
		Console.WriteLine("RES " + r.gameObject.name + " " + r.gameObject.activeSelf + " kids " + r.transform.childCount + " multy " + r.multyItem.activeSelf + " " + r.multyItem.activeInHierarchy + " parent " + r.multyItem.transform.parent?.name);
		foreach (MultyItem m in MultyItemPanel.instance.MultyItems) Console.WriteLine("M " + m.T.name + " " + m.T.gameObject.activeSelf + " " + m.T.gameObject.activeInHierarchy + " " + m.T.parent.name);
	}
}
