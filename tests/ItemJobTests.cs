/*
 * Drives the town's item screens through a shared TownSession by tapping objects and sending their
 * button messages, then checks ServerData balances and the labels the screens show. Each step
 * snapshots gold, cash, counts or a server id before the action and compares them after, so the
 * checks hold whatever the account held beforehand. ItemJobTests returns to the town in its
 * constructor. The evolve, trade and grind classes reach the town through Accessories.Open
 * instead. Some steps briefly overwrite ServerData.gold to force a branch and restore it before
 * anything is asserted against it.
 */
using System.Linq;
using EVNEREN;
using UnityEngine;
using Xunit;

// The item jobs from the town: the bag of materials, the equipment screen (accessories: their info, level up, sale and
// bag slots), the rune (zodiac) screen and the production workshop. Each goes through the game server stand-in and
// back, and spends or gives what it should.
[Collection("Engine")]
public class ItemJobTests : IClassFixture<TownSession> {
	/// <summary>
	/// One fixture instance per test class is shared by all of that class's tests, so screen state
	/// left by one test carries into the next unless reset.
	/// </summary>
	readonly TownSession session;

	public ItemJobTests(TownSession session) {
		this.session = session;
		// Runs before every test, so each test starts from the town no matter which dialog the
		// previous one left open.
		session.BackToTown();
	}

	/// <summary>
	/// A missing item id gives null from the Hashtable, and so 0, which lets a test check stacks
	/// that have run out.
	/// </summary>
	static int Count(string itemid) {
		InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
		return model != null ? model.count : 0;
	}

	[Fact]
	public void BagShowsTheItemsAndSellsOne() {
		session.Tap("InterfacePanel/Interface", "invenClicked", null, 3f);
		InvenItemDialog bag = session.Open<InvenItemDialog>();
		InvenItemButton[] tiles = bag.GetComponentsInChildren<InvenItemButton>();
		Assert.Contains("Upgrade Stone", tiles.Select(t => session.Text(t, "Name")));
		// Single throws unless the bag shows exactly one tile for E3001, so this also checks one
		// stack per item id.
		InvenItemButton stone = tiles.Single(t => t.getItemId() == "E3001");
		int count = Count("E3001");
		// The count label is "x" and the owned count, e.g. 7 stones show "x7".
		Assert.Equal("x" + count, session.Text(stone, "Count"));
		long gold = ServerData.gold;

		session.Send(stone, "clicked");
		InvenItemInfo info = session.Open<InvenItemInfo>();
		Assert.Equal("Low Evolve Stone", session.Text(info, "PanelButton/LabelPanel/NameLabel"));
		Assert.Equal("50", session.Text(info, "PanelButton/SellPanel/SellLabel"));
		session.Send(info, "sellClicked", 3f);
		// Selling one unit at the shown price of 50 takes, e.g., 1000 gold and 3 stones to 1050
		// gold and 2 stones.
		Assert.Equal(gold + 50, ServerData.gold);
		Assert.Equal(count - 1, Count("E3001"));
		// The bag's gold label is refreshed with N0 grouping, e.g. 12345 shows as "12,345" under
		// an English culture.
		Assert.Equal(string.Format("{0:N0}", ServerData.gold), session.Text(bag, "ButtonPanel/goldButton/GoldLabel"));
	}

	[Fact]
	public void EquipmentScreenShowsAnAccessoryAndLevelsItUpWithStones() {
		session.Tap("InterfacePanel/Interface", "equip", null, 3f);
		InvenEquipDialogManager screen = session.Open<InvenEquipDialogManager>();
		EquipAcceItemButton ring = screen.GetComponentsInChildren<EquipAcceItemButton>().First(b => b.model.itemid == "A1001");
		int level = ring.model.level;
		long gold = ServerData.gold;
		// Captured so the end of the test can show that levelling up does not change the accessory
		// capacity.
		int slots = ServerData.accessoryMaxInven;

		session.Send(ring, "clicked");
		EquipItemInfoDialog info = session.Open<EquipItemInfoDialog>();
		// IsType checks the exact runtime type, so an accessory must open the accessory variant of
		// the info dialog.
		Assert.IsType<acceEquipInfoDialog>(info);
		// The "[ffffff]" prefix is an NGUI colour tag carried in the label text.
		Assert.Equal("[ffffff]Bronze Ring", session.Text(info, "LabelPanel/NameLabel"));
		Assert.Equal("+" + level, session.Text(info, "LabelPanel/LevelLabel"));
		// The ring is below the top level, so level up is offered. PickSecondNecklace checks the
		// opposite case for a top-level necklace.
		Assert.True(info.transform.Find("ButtonPanel/LevelUpButton").gameObject.activeSelf);

		session.Send(info, "levelUpClicked");
		EquipItemUpDialog up = session.Open<EquipItemUpDialog>();
		// Exactly one entry in the enhancement list is the stone (gem) button. The other entries
		// are accessories.
		EquipAcceItemButton stones = up.GetComponentsInChildren<EquipAcceItemButton>().Single(b => b.getIsGetmButton());
		Assert.Equal("E5005", stones.getGemItemId());
		// Items of type above 3 are gear, which this test expects never to be offered as accessory
		// material.
		Assert.DoesNotContain(up.GetComponentsInChildren<EquipAcceItemButton>(), b => b.model != null && b.model.type > 3);
		// The tap reserves one stone; a stone's exp is half of what a grade 1 accessory needs at level 1, so a short
		// tap on the panel's plus (press, release) adds the second. Each stone costs its 100 gold.
		session.Send(stones, "clicked");
		up.SendMessage("plusClicked");
		session.Send(up, "plusRelease", 0.5f);
		// One stone from the tap plus one from the plus press gives 2.
		Assert.Equal(2, up.acceUpstoneCount);
		session.Send(up, "ok", 0f);
		session.Send(up, "upgradeClicked", 3f);
		Assert.Equal(level + 1, info.model.level);
		Assert.Equal("+" + (level + 1), session.Text(info, "LabelPanel/LevelLabel"));
		// Two stones at 100 gold each make 200.
		Assert.Equal(gold - 200, ServerData.gold);
		// The enhancement dialog's reload leaves the bag at its size (one page).
		Assert.Equal(slots, ServerData.accessoryMaxInven);
	}

	[Fact]
	public void EquipmentScreenSellsAnAccessoryAndBuysBagSlots() {
		session.Tap("InterfacePanel/Interface", "equip", null, 3f);
		InvenEquipDialogManager screen = session.Open<InvenEquipDialogManager>();
		// invencount is the number of items held; accessoryMaxInven is the capacity. The slot
		// label shows both as "held / capacity".
		int bagCount = screen.invencount;
		int slots = ServerData.accessoryMaxInven;
		int cash = ServerData.cash;

		session.Send(screen, "expansionSlotClicked", 1f);
		AccePageExpansionPopup popup = session.Open<AccePageExpansionPopup>("PopUp");
		Assert.Equal("50", session.Text(popup, "cashLabel"));
		session.Send(popup, "ok", 3f);
		// One purchase adds 5 slots for 50 cash, e.g. 20 slots become 25.
		Assert.Equal(slots + 5, ServerData.accessoryMaxInven);
		Assert.Equal(cash - 50, ServerData.cash);
		Assert.Equal(bagCount + " / " + (slots + 5), session.Text(screen, "ItemPanel/ButtonPanel/SlotButton/countLabel"));

		long gold = ServerData.gold;
		session.Send(screen, "equipTabClicked", 0f);
		session.Send(screen, "sellClicked", 1f);
		EquipItemSellManager sell = session.Open<EquipItemSellManager>();
		// The first item the sale list shows is sold. Its price is read from the model beforehand
		// so the gold check does not depend on which item that is.
		EquipAcceItemButton gear = sell.GetComponentsInChildren<EquipAcceItemButton>().First();
		long price = gear.model.price;
		session.Send(gear, "clicked", 0f);
		session.Send(sell, "sellclicked", 1f);
		// An item above level 0 asks first.
		session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 3f);
		Assert.Equal(gold + price, ServerData.gold);
		// The screen's own count drops by one, which shows the screen reloaded its bag after the
		// sale.
		Assert.Equal(bagCount - 1, screen.invencount);
	}

	[Fact]
	public void AccessorySlotsAHeroHasNotOpenedRefuseTheAccessory() {
		session.Tap("InterfacePanel/Interface", "equip", null, 3f);
		InvenEquipDialogManager screen = session.Open<InvenEquipDialogManager>();
		// The test relies on the first listed hero having accessory slot 1 closed, which the next
		// assert confirms.
		EquipUnitItemButton hero = screen.GetComponentsInChildren<EquipUnitItemButton>().First();
		session.Send(hero, "clicked", 1f);
		Assert.False(screen.nowSelectHeroModel.isAccOpen1);
		// A type 1 accessory is treated here as one for the first accessory slot, the one this
		// hero has not opened.
		EquipAcceItemButton ring = screen.GetComponentsInChildren<EquipAcceItemButton>().First(b => b.model.type == 1);
		session.Send(ring, "clicked");
		EquipItemInfoDialog info = session.Open<EquipItemInfoDialog>();
		session.Send(info, "equipClicked", 3f);
		// equip_id stays 0, so after the refused equip the accessory is still worn by no unit.
		Assert.Equal(0, info.model.equip_id);
	}

	[Fact]
	public void GearOfTheHerosWeaponTypeIsWornByATapAndTakenOffFromItsSlot() {
		session.Tap("InterfacePanel/Interface", "equip", null, 3f);
		InvenEquipDialogManager screen = session.Open<InvenEquipDialogManager>();
		// The hero is chosen before the equipment tab is opened, so the tab lists gear for that
		// hero.
		session.Send(screen.GetComponentsInChildren<EquipUnitItemButton>().First(), "clicked", 1f);
		session.Send(screen, "equipTabClicked", 1f);
		int bag = screen.invencount;
		EquipAcceItemButton gear = screen.GetComponentsInChildren<EquipAcceItemButton>().First();
		// Saved because the list is rebuilt after equipping, so the gear can only be found again
		// by its server id.
		long id = gear.model.serverid;
		session.Send(gear, "clicked");
		EquipItemInfoDialog info = session.Open<EquipItemInfoDialog>();
		Assert.True(info.transform.Find("ButtonPanel/EquipButton").gameObject.activeSelf);
		session.Send(info, "equipClicked", 3f);
		Assert.Equal(bag - 1, screen.invencount);
		Assert.DoesNotContain(screen.GetComponentsInChildren<EquipAcceItemButton>(), b => b.model != null && b.model.serverid == id);
		// The detail panel counts its slots again and its own hero wears the gear; the screen's hero stays under it.
		equipItemBaseDialog detail = session.Open<equipItemBaseDialog>();
		Assert.Equal((bag - 1) + " / " + ServerData.accessoryMaxInven, session.Text(detail, "ContentPanel/equipItemPrefab/ButtonPanel/SlotButton/countLabel"));
		// Slot 4 is where this gear goes. The worn slot opened later is equipItem4 of the screen's
		// own hero panel.
		Assert.True(detail.transform.Find("unitHeroPanel/heroInfo/equipItemPanel/equipItem4/equipItem").gameObject.activeSelf);
		Assert.False(screen.transform.Find("HeroPanel").gameObject.activeSelf);

		// Closed, the screen's hero shows again: the worn slot opens the gear beside the hero; taking it off puts it
		// back in the bag.
		session.Send(info, "close");
		session.Send(screen.transform.Find("HeroPanel/equipItemPanel/equipItem4").GetComponent<UnitEquipAccessoryItem>(), "clicked");
		// Opening the worn slot sets the detail panel's selected unit to the hero who wears it.
		Assert.NotNull(session.Open<equipItemBaseDialog>().nowbaseSelectUnit);
		EquipItemInfoDialog worn = session.Open<EquipItemInfoDialog>();
		Assert.Equal(id, worn.model.serverid);
		// On an item that is already worn, the equip button takes it off. The bag count returns to
		// its starting value.
		session.Send(worn, "equipClicked", 3f);
		Assert.Equal(bag, screen.invencount);
	}

	[Fact]
	public void RuneScreenPutsARuneOnTheChosenHero() {
		session.Tap("InterfacePanel/Interface", "zodiacClicked", null, 3f);
		ZodiacManager zodiac = session.Open<ZodiacManager>();
		RuneItemButton[] runes = zodiac.GetComponentsInChildren<RuneItemButton>();
		// The label counts runes against 50, e.g. 7 rune buttons show "7/50". This assumes every
		// free rune has a button.
		Assert.Equal(runes.Length + "/50", session.Text(zodiac, "RunePanel/CountLabel"));
		// In the sale mode one tap marks a rune and the next unmarks it.
		GameObject mark = runes[0].transform.Find("SellSelectPanel").gameObject;
		session.Send(zodiac, "sellClicked", 0f);
		Assert.False(mark.activeSelf);
		session.Send(runes[0], "clicked", 0f);
		Assert.True(mark.activeSelf);
		session.Send(runes[0], "clicked", 0f);
		session.Send(zodiac, "sellClicked", 0f);
		Assert.False(mark.activeSelf);
		ZodiacUnitItemButton hero = zodiac.GetComponentsInChildren<ZodiacUnitItemButton>().First();
		session.Send(hero, "clicked", 1f);
		RuneEquipPrefab board = zodiac.getRuneEquipPrefab();
		Assert.NotNull(board);
		// StartsWith lets the label carry more text after the zodiac key of the first hero's
		// board.
		Assert.StartsWith("ZODIAC_ARIES", session.Text(board, "LabelPanel/ZodiacLabel"));

		session.Send(runes[0], "clicked", 1f);
		RuneItemInfoManager info = session.Open<RuneItemInfoManager>();
		Assert.Equal("Red Rune", session.Text(info, "LabelPanel/Name"));
		// The expected text comes from Lang, so this assert follows whichever language is active.
		Assert.Equal(Lang.getString("CL02555", false), session.Text(info, "LabelPanel/TypeLabel"));
		session.Send(info, "equipClicked", 3f);
		// A worn rune leaves the free rune list, so the count drops by one.
		Assert.Equal(runes.Length - 1, zodiac.getCurrentRuneCount());
		Assert.Equal("red_rune1", board.transform.Find("SlotPanel/item1Button/Rune").GetComponent<UISprite>().spriteName);

		// Taken off again from its slot: short of gold, the gold shortage notice; else for the release price that the
		// confirmation shows.
		session.Send(board, "slotClicked1", 1f);
		long owned = ServerData.gold;
		// Gold is zeroed only for the release click and restored at once. The later release and
		// price check see the real balance.
		ServerData.gold = 0;
		session.Send(session.Open<RuneItemInfoManager>(), "releaseClicked", 0.5f);
		ServerData.gold = owned;
		Assert.Contains("PopUp/toast(Clone) [label \"" + Lang.getString("CL00590") + "\"]", session.Screen());
		session.Send(session.Open<RuneItemInfoManager>(), "releaseClicked", 1f);
		string shown = GameObject.Find("PopUp/ShopConfirmDialog(Clone)/TextLabel").GetComponent<UILabel>().text;
		long gold = ServerData.gold;
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 3f);
		// The price is gold before minus gold after. E.g. 5000 falling to 4200 means the
		// confirmation text must end in a newline and "800".
		Assert.EndsWith("\n" + (gold - ServerData.gold), shown);
		Assert.Equal(runes.Length, zodiac.getCurrentRuneCount());

		// The zodiac list opens from the board, one row a zodiac, with its slots counted by type.
		session.Send(zodiac.getRuneEquipPrefab(), "change", 1f);
		ZodiacListItemButton[] rows = zodiac.GetComponentsInChildren<ZodiacListItemButton>();
		// Two zodiac rows are expected. The first shows 2 slots of the red type.
		Assert.Equal(2, rows.Length);
		Assert.Equal("2", session.Text(rows[0], "LabelPanel/redValueLabel"));
	}

	[Fact]
	public void ProductionFromTheTownMakesTheRecipesItem() {
		session.Tap("InterfacePanel/Interface", "production", null, 3f);
		ProductionItemDialog workshop = session.Open<ProductionItemDialog>();
		// Open may give null when no such dialog exists, so the equipment screen must be either
		// absent or hidden while the workshop is open.
		Assert.False(session.Open<InvenEquipDialogManager>() != null && session.Open<InvenEquipDialogManager>().gameObject.activeSelf);
		ProductionItemButton recipe = workshop.GetComponentsInChildren<ProductionItemButton>().Single();
		Assert.Equal("High Evolve Stone", session.Text(recipe, "LabelPanel/nameLabel"));
		Assert.Equal("Shield Bearer", session.Text(workshop.GetComponentsInChildren<UnitListItemButton>().Single(), "nameLabel"));
		long gold = ServerData.gold;
		// The workshop's own inventory table holds boxed counts. No entry means none made yet.
		int made = workshop.invenHash["E3003"] != null ? (int)workshop.invenHash["E3003"] : 0;

		session.Send(recipe, "production", 1f);
		session.Send(session.Open<ProductionOptionDialog>(), "OnClickCombination", 1f);
		session.Tap("PopUp/productionPopup(Clone)", "ok", null, 4f);
		// One combination of this recipe costs 2000 gold.
		Assert.Equal(gold - 2000, ServerData.gold);
		// The town's gold label is updated as well, in the same N0 format as the bag.
		Assert.Equal(string.Format("{0:N0}", ServerData.gold), GameObject.Find("InterfacePanel/Interface/LabelPanel/GoldLabel").GetComponent<UILabel>().text);
		Assert.Equal(made + 1, (int)workshop.invenHash["E3003"]);
		Assert.Equal("High Evolve Stone", session.Text(session.Open<ProductionResultManager>(), "GridPanel/Grid/productionResultItem(Clone)/EquipItemInfoPanel/LabelPanel/nameLabel"));

		// Closing the workshop returns to the equipment screen behind it.
		session.Send(workshop, "close", 3f);
		Assert.True(session.Open<InvenEquipDialogManager>().gameObject.activeSelf);
	}

	[Fact]
	public void ProductionMaterialsSaleIsCappedAtTheCountOwned() {
		session.Tap("InterfacePanel/Interface", "production", null, 3f);
		ProductionItemDialog workshop = session.Open<ProductionItemDialog>();
		// The recipe's third material: Upgrade Stone (E3001), two a product.
		session.Send(workshop.GetComponentsInChildren<StuffListItemButton>()[2], "clicked");
		StuffItemInfoDialog info = session.Open<StuffItemInfoDialog>();
		// Held down, the amount to sell climbs to the count owned and stops there.
		session.Send(info, "plusClicked", 10f);
		session.Send(info, "plusRelease", 0.5f);
		// The sell count stops at the owned count, e.g. with 6 stones owned it shows "6" however
		// long plus is held.
		Assert.Equal(workshop.invenHash["E3001"].ToString(), session.Text(info, "PanelButton/SellPanel/SellCountLabel"));
	}

	[Fact]
	public void BagsShardsCombineIntoTheChosenEvolveStoneForItsPrice() {
		session.Tap("InterfacePanel/Interface", "invenClicked", null, 3f);
		InvenItemDialog bag = session.Open<InvenItemDialog>();
		session.Send(bag.GetComponentsInChildren<InvenItemButton>().Single(t => t.getItemId() == "E3000"), "clicked");
		InvenItemInfo info = session.Open<InvenItemInfo>();
		Assert.Equal("Evolve Stone Shard", session.Text(info, "PanelButton/LabelPanel/NameLabel"));
		session.Send(info, "combinationClicked", 2f);
		EvolveStoneCombinationManager workshop = session.Open<EvolveStoneCombinationManager>();
		// Counts are read once the combination screen is open and before combining, so the deltas
		// cover only the combination.
		int shards = Count("E3000");
		int stones = Count("E3001");
		// Ten shards a stone; the first stone (E3001) is chosen.
		Assert.Equal(shards + "/10", session.Text(workshop, "combinationPanel/BeforeItem/ProgressBar/AmountLabel"));
		Assert.Equal("E3001", workshop.transform.Find("combinationPanel/AfterItem/ItemSprite").GetComponent<UISprite>().spriteName);
		// The cost label is grouped, so commas are removed before parsing, e.g. "1,500" gives
		// 1500.
		long price = long.Parse(session.Text(workshop, "combinationPanel/LabelPanel/costLabel").Replace(",", ""));
		Assert.True(price > 0);
		long gold = ServerData.gold;

		session.Send(workshop, "combinationClicked", 3f);
		// One combination uses ten shards and adds one stone.
		Assert.Equal(shards - 10, Count("E3000"));
		Assert.Equal(stones + 1, Count("E3001"));
		Assert.Equal((shards - 10) + "/10", session.Text(workshop, "combinationPanel/BeforeItem/ProgressBar/AmountLabel"));
		// The workshop's answer carries no balance: the town's next load shows the gold spent.
		session.BackToTown();
		Assert.Equal(gold - price, ServerData.gold);
	}
}

// The accessory screen's evolve, trade and grind use up its max-level items: each signs in on its own.
static class Accessories {
	/// <summary>
	/// Returns to the town before every call, so a caller always gets a freshly opened equipment
	/// screen whatever was open before.
	/// </summary>
	public static InvenEquipDialogManager Open(TownSession session) {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "equip", null, 3f);
		return session.Open<InvenEquipDialogManager>();
	}

	// The info of the first Bronze Necklace (A2001, one of two at the top level), and the enhancement dialog its
	// button opens (evolveClicked or tradeClicked) with the other necklace picked.
	public static EquipItemUpDialog PickSecondNecklace(TownSession session, string button, out EquipItemInfoDialog info) {
		InvenEquipDialogManager screen = Open(session);
		EquipAcceItemButton necklace = screen.GetComponentsInChildren<EquipAcceItemButton>().First(b => b.model.itemid == "A2001");
		// The first necklace must be at the top level. At that level the level-up button is hidden
		// and evolve or trade is used instead.
		Assert.Equal(ServerData.ACCESSORYMAXLEVEL, necklace.model.level);
		session.Send(necklace, "clicked");
		info = session.Open<EquipItemInfoDialog>();
		Assert.False(info.transform.Find("ButtonPanel/LevelUpButton").gameObject.activeSelf);
		session.Send(info, button);
		EquipItemUpDialog up = session.Open<EquipItemUpDialog>();
		long id = info.model.serverid;
		// Besides the stone button, the dialog must list exactly one candidate. The next two
		// asserts make it a different copy of the same necklace.
		EquipAcceItemButton other = up.GetComponentsInChildren<EquipAcceItemButton>().Single(b => !b.getIsGetmButton());
		Assert.Equal("A2001", other.model.itemid);
		Assert.NotEqual(id, other.model.serverid);
		// Picking the other copy as material is all the setup needs. The caller then sends
		// upgradeClicked itself.
		session.Send(other, "clicked");
		return up;
	}
}

[Collection("Engine")]
public class AccessoryEvolveJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public AccessoryEvolveJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void EvolveEatsASecondTopLevelCopyAndTheAccessoryRisesAGradeForItsPrice() {
		EquipItemInfoDialog info;
		EquipItemUpDialog up = Accessories.PickSecondNecklace(session, "evolveClicked", out info);
		InvenAccessoryModel before = info.model;
		// The price is looked up by the necklace's current grade and must match the dialog's n0
		// label, e.g. 30000 shows "30,000".
		int price = session.Open<InvenEquipDialogManager>().getTableModel().realAccEvolveGoldTable[before.grade];
		Assert.Equal(string.Format("{0:n0}", price), session.Text(up, "LabelPanel/Gold"));
		// Two counts are kept. The accessory table shrinks at once, while the screen's count
		// changes only after the result popup is closed.
		int bag = ServerData.myInvenAcceHash.Count;
		int slots = session.Open<InvenEquipDialogManager>().invencount;
		long gold = ServerData.gold;

		session.Send(up, "upgradeClicked", 3f);
		Assert.Equal(gold - price, ServerData.gold);
		// The surviving necklace keeps its server id and item id and gains one grade. The other
		// copy is the one consumed.
		Assert.Equal(before.serverid, info.model.serverid);
		Assert.Equal("A2001", info.model.itemid);
		Assert.Equal(before.grade + 1, info.model.grade);
		Assert.Equal(bag - 1, ServerData.myInvenAcceHash.Count);
		Assert.NotNull(session.Open<InvenAcceComposeResultManager>("PopUp"));
		// Closing the result loads the bag without the eaten copy.
		session.Tap("PopUp/InvenAcceComposeResult(Clone)", "close", null, 2f);
		Assert.Equal(slots - 1, session.Open<InvenEquipDialogManager>().invencount);
	}
}

[Collection("Engine")]
public class AccessoryTradeJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public AccessoryTradeJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void TradeTurnsTwoTopLevelAccessoriesOfAGradeIntoOneOfTheNextForItsPrice() {
		EquipItemInfoDialog info;
		EquipItemUpDialog up = Accessories.PickSecondNecklace(session, "tradeClicked", out info);
		InvenAccessoryModel before = info.model;
		// Same flow as evolve, but the price comes from the trade table for the current grade.
		int price = session.Open<InvenEquipDialogManager>().getTableModel().realAccTradeGoldTable[before.grade];
		Assert.Equal(string.Format("{0:n0}", price), session.Text(up, "LabelPanel/Gold"));
		int bag = ServerData.myInvenAcceHash.Count;
		long gold = ServerData.gold;

		session.Send(up, "upgradeClicked", 3f);
		Assert.Equal(gold - price, ServerData.gold);
		Assert.Equal(before.serverid, info.model.serverid);
		Assert.Equal(before.grade + 1, info.model.grade);
		// The traded result stays an accessory type (3 or below) and restarts at level 1, while
		// keeping the first necklace's server id.
		Assert.True(info.model.type <= 3);
		Assert.Equal(1, info.model.level);
		Assert.Equal(bag - 1, ServerData.myInvenAcceHash.Count);
		Assert.NotNull(session.Open<InvenAcceComposeResultManager>("PopUp"));
	}
}

[Collection("Engine")]
public class GrindJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public GrindJobTests(TownSession session) {
		this.session = session;
	}

	static int Count(string itemid) {
		InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
		return model != null ? model.count : 0;
	}

	/// <summary>
	/// Builds an option label as the stat name, two spaces, "+" and the converted value, with "%"
	/// for percent stats. E.g. a percent stat X at 12 gives "X  +12%".
	/// </summary>
	static string Option(string id, float value) {
		return ServerData.changeStateName(id) + "  +" + ServerData.changeStateValue(id, value) + (ServerData.statePercent(id) ? "%" : string.Empty);
	}

	[Fact]
	public void GrindRollsTheGearsRandomOptionForItsStoneAndRubiesAndTheChosenRollStays() {
		InvenEquipDialogManager screen = Accessories.Open(session);
		session.Send(screen, "equipTabClicked", 1f);
		// Grinding is expected on gear of the top grade, so the first such item is picked and its
		// grind button checked.
		EquipAcceItemButton blade = screen.GetComponentsInChildren<EquipAcceItemButton>().First(b => b.model.grade == ServerData.ACCESSORYMAXGRADE);
		session.Send(blade, "clicked");
		EquipItemInfoDialog info = session.Open<EquipItemInfoDialog>();
		Assert.True(info.transform.Find("ButtonPanel/GrindButton").gameObject.activeSelf);
		session.Send(info, "grindClicked", 1f);
		InvenGrindOptionSelectDialog grind = session.Open<InvenGrindOptionSelectDialog>();
		Assert.Equal(Option(info.model.random_option1, info.model.random_option1_value), session.Text(grind, "ButtonPanel/option1/label"));
		// The first grind is paid in rubies, with the gear's own stone (E5006 for a type 4 gear).
		session.Send(grind, "grinditem2");
		int stones = Count("E5006");
		// One stone is needed. E.g. 3 owned show "( 3 / 1 )".
		Assert.Equal("( " + stones + " / 1 )", session.Text(grind, "equipItemPanel/Item2/itemcount"));
		int price = info.model.grindPrice;
		// The first grind's price is shown in the goldValue label but charged to cash, as the
		// check after the confirmation shows.
		Assert.Equal(price.ToString(), session.Text(grind, "ButtonPanel/goldValue"));
		int cash = ServerData.cash;

		session.Send(grind, "grindClicked");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(cash - price, ServerData.cash);
		// The rolled text is read before changeClicked, then compared with the option the model
		// holds afterwards.
		string rolled = GameObject.Find("PopUp/grindOptionFixDialog(Clone)/optionRouletteButton(Clone)").GetComponentInChildren<UILabel>().text;
		session.Tap("PopUp/grindOptionFixDialog(Clone)", "changeClicked", null, 2f);
		Assert.Equal(rolled, Option(info.model.random_option1, info.model.random_option1_value));
		Assert.Equal(1, info.model.grindingCount);

		// The stone was used up: the bag loads one fewer.
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "invenClicked", null, 3f);
		Assert.Equal(stones - 1, Count("E5006"));

		// A later grind is paid in the gear's grind gold, which a player holding just that much can pay.
		screen = Accessories.Open(session);
		session.Send(screen, "equipTabClicked", 1f);
		// The list was rebuilt by the reload, so the same gear is found again by its server id.
		session.Send(screen.GetComponentsInChildren<EquipAcceItemButton>().First(b => b.model.serverid == info.model.serverid), "clicked");
		info = session.Open<EquipItemInfoDialog>();
		session.Send(info, "grindClicked", 1f);
		grind = session.Open<InvenGrindOptionSelectDialog>();
		session.Send(grind, "grinditem2");
		long gold = ServerData.gold;
		// Gold is set to exactly the grind gold for the click, then restored before confirming.
		// E.g. 10000 gold and a grind gold of 3000 must end at 7000.
		ServerData.gold = info.model.grindGold;
		session.Send(grind, "grindClicked");
		ServerData.gold = gold;
		session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(gold - info.model.grindGold, ServerData.gold);
	}
}
