// Items and crafting (jobs 14 and 15): items got from buildings into the inventory and spent on a building that needs
// them; a recipe at Tillian's house, a recipe of the crafting panel and a multy-item set.
using UnityEngine;
using UnityHost;
using Xunit;

public class ItemsTests : GameTest {
	void Load(string level) {
		Play("wait 3");
		PlayLevel(level);
	}
	// Opens the chest's item panel and takes its first item; the worker fetches it and comes home.
	void Take(string chest) => Play(ClickOn(chest), "click /iUI/root/UIPanel/button[1]", "wait 10");
	static int Count(string id) => Inventory.instance.Get(id) == null ? 0 : Inventory.instance.Get(id).count;

	[Fact]
	public void ItemGotShownInTheInventoryAndSpentOnTheBuildingThatNeedsIt() {
		Load("el4level20");
		Play(ClickOn("gate"));
		Assert.Equal(ReachableType.noitem, GameController.instance.reachableType);
		Assert.NotNull(Host.Find("/Level/Buildings/gate"));
		Take("chest");
		Assert.Equal(1, Count("key"));
		Assert.Equal("1", Text("/iUI/root/inventory/key/count"));
		Play(ClickOn("gate"), "wait 8");
		Assert.Equal(0, Count("key"));
		Assert.Equal(1, Inventory.instance.GetCollectedCount("key"));
		Assert.False(Host.Find("/iUI/root/inventory/key").activeSelf);
		Assert.Null(Host.Find("/Level/Buildings/gate"));
	}

	[Fact]
	public void RecipesCraftedAtTillianAndOnThePanelAndAMultyItemSetCompleted() {
		Load("el4level21");
		Assert.Equal(1, Count("herb"));
		Take("chest[1]");
		Play(ClickOn("TillianHouse"), "click /Level/Buildings/TillianHouse/UI/0");
		Assert.Equal(0, Count("herb") + Count("mushroom"));
		Play("wait 7");
		Assert.Equal(1, Count("potion"));
		Take("chest[1]");
		Assert.True(MultyItemPanel.instance.MultyItems[0].CollectedAll);
		Assert.Equal(0, Count("pearl"));
		Play("press /iUI/root/MultyItemPanel/multyItem(Clone) OnClick", "wait 3");
		Assert.Equal(1, Count("necklace"));
		Assert.Empty(MultyItemPanel.instance.MultyItems);
		Take("chest");
		Play("press /iUI/root/CraftingPanel/craftingItem(Clone) OnClick", "wait 3");
		Assert.Single(CraftingPanel.instance.CraftingItems);
		Take("chest");
		Play("press /iUI/root/CraftingPanel/craftingItem(Clone) OnClick", "wait 3");
		Assert.Empty(CraftingPanel.instance.CraftingItems);
		Assert.Equal(1, Count("amulet"));
		Assert.Equal(0, Count("gem") + Count("chain"));
	}
}
