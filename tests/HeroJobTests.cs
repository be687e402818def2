/*
 * Walks the town's hero screens by tapping object paths through a TownSession fixture, and checks
 * the labels shown against ServerData and against stats recomputed with the game's own models.
 * Heroes holds the shared paths and the helpers that go back to town, open the hero list and open
 * one card's dialog, which most tests start from. xUnit builds one TownSession per test class and
 * shares it across that class's tests, so HeroJobTests must leave the session usable for its next
 * test. The jobs that consume heroes sit in classes of their own. Every class is in the Engine
 * collection, so xUnit runs them one after another rather than in parallel.
 */
using System.Collections.Generic;
using EVNEREN;
using UnityEngine;
using Xunit;

// The heroes' jobs from the town: the hero list and a hero's dialog with its pages, the team, the encyclopedia, the
// costumes, the leader and the training camp, each tapped as the Player taps them against the game server stand-in.
// The seeded player has seven heroes (by grade: L003, C0003, C0004 in the stage team; free: two grade 6 C0003, the
// locked one the fourth card, C0008 at the top level and C0006).
static class Heroes {
	public const string List = "DialogPanel/InvenHeroDialog(Clone)";
	/// <summary>
	/// Card objects under this prefix are named by their list index in three digits followed by the
	/// button name, as OpenHero builds them: index 5 gives 005InvenUnitItemButton.
	/// </summary>
	public const string Cards = List + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/";
	public const string Dialog = "DialogPanel/unitDialog(Clone)";
	public const string Growth = Dialog + "/AddPanel/EquipPanel(Clone)";

	/// <summary>
	/// GameObject.Find sees only active objects, so a hidden label fails here with its path in the
	/// message instead of as a null reference further on.
	/// </summary>
	public static string Label(string path) {
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Going back to town first gives the list a known starting point, whatever the previous test
	/// left open.
	/// </summary>
	public static void OpenList(TownSession session) {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "heroClicked", null, 3f);
	}

	// Opens the dialog of the card at index (the list sorts by grade: 0 is L003, 4 the locked C0003, 5 C0008, 6 C0006).
	public static UnitDialog OpenHero(TownSession session, int index) {
		OpenList(session);
		// Index 4 formats as 004, which picks the fifth card in the list.
		session.Tap(Cards + index.ToString("000") + "InvenUnitItemButton", "clicked", null, 3f);
		return GameObject.Find(Dialog).GetComponent<UnitDialog>();
	}
}

[Collection("Engine")]
public class HeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	/// <summary>
	/// xUnit passes in the class's shared TownSession fixture.
	/// </summary>
	public HeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void HeroListShowsTheHeroesAndACardOpensItsDialogWithTheModelsStats() {
		Heroes.OpenList(session);
		// The expected name keeps its leading color code, since the label text is compared as it
		// is.
		Assert.Equal("[5ab4ff]Knight Captain", Heroes.Label(Heroes.Cards + "000InvenUnitItemButton/Label/Name"));
		Assert.Equal("Lv.5", Heroes.Label(Heroes.Cards + "006InvenUnitItemButton/Label/Level_Value"));

		session.Tap(Heroes.Cards + "000InvenUnitItemButton", "clicked", null, 3f);
		UnitDialog dialog = GameObject.Find(Heroes.Dialog).GetComponent<UnitDialog>();
		Assert.Equal("L003", dialog.common.unitId);
		Assert.StartsWith("[5ab4ff]Lv.12", Heroes.Label(Heroes.Dialog + "/unitHeroPanel/heroInfo/labelPanel/nameLabel"));
		// The info page shows what UnitCommonModel works out from the hero's row of the stat table and its equipment.
		UnitCommonModel model = new UnitCommonModel();
		// A fresh model fed the dialog's token, stat row and attack manager must give the same
		// numbers the info page shows, so the labels are checked against the game's own
		// calculation rather than against fixed values.
		model.setUnitInfo(dialog.common.token);
		model.calculateUnitStat(dialog.stat, new AttackModelManager("L0033", null));
		// Requiring more than the base attack makes sure equipment bonuses were applied, so the
		// label checks below cannot pass on bare base stats.
		Assert.True(model.calculatedUnitAtk > dialog.stat.baseAtk);
		string info = Heroes.Dialog + "/AddPanel/unitEquipItemPanel(Clone)/addPanel/basicInfoPanel(Clone)/";
		Assert.Equal(model.calculatedUnitAtk.ToString(), Heroes.Label(info + "AtkLabel"));
		Assert.Equal(model.calculatedUnitMaxHp.ToString(), Heroes.Label(info + "HpLabel"));
		Assert.Equal(model.calculatedUnitPDef.ToString(), Heroes.Label(info + "PDefLabel"));
		Assert.Equal(model.calculatedUnitMDef.ToString(), Heroes.Label(info + "MDefLabel"));
	}

	[Fact]
	public void GrowthPageLevelsTheAttackGearForItsPriceAndTheAttackRisesByTheGearsBonus() {
		UnitDialog dialog = Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		string gear = Heroes.Growth + "/ItemPanel/equipItem1";
		// The gear's level, price and bonus, the hero's attack and the gold are all read before
		// the level-up, so each result can be checked as a change.
		UnitStatUpModel before = dialog.common.statupAtkModel;
		int level = before.level;
		int price = before.getLevelUpPrice();
		float bonus = before.getOptionValue1();
		int atk = dialog.common.calculatedUnitAtk;
		long gold = ServerData.gold;
		Assert.Equal(ServerData.getNumberFormatComma(price), Heroes.Label(gear + "/GoldPanel/goldLabel"));

		// A short tap on the level-up button: press, release.
		session.Tap(gear, "levelupClicked");
		session.Tap(gear, "levelup");
		session.Tap(gear, "release", null, 2f);

		// Gold falls by exactly the price read before the tap.
		Assert.Equal(gold - price, ServerData.gold);
		Assert.Equal("Lv." + (level + 1), Heroes.Label(gear + "/ItemPanel/levelLabel"));
		UnitStatUpModel after = dialog.common.statupAtkModel;
		Assert.Equal(level + 1, after.level);
		// Attack changes only by the difference between the gear bonuses, each cut to an int
		// first: attack 500 with a bonus rising from 20.0 to 25.0 must become 505.
		Assert.Equal(atk + (int)after.getOptionValue1() - (int)bonus, dialog.common.calculatedUnitAtk);

		// Each of the four gears at Lv.30 (the locked grade 6 hero) adds a bonus that its stat can hold.
		UnitCommonModel top = Heroes.OpenHero(session, 4).common;
		foreach (UnitStatUpModel model in new[] { top.statupAtkModel, top.statupDefModel, top.statupMdefModel, top.statupHpModel })
			Assert.InRange(model.getOptionValue1(), 1f, 100000f);
		Assert.True(top.calculatedUnitAtk > 0 && top.calculatedUnitMaxHp > 0);
	}

	[Fact]
	public void RunePutOnFromTheGrowthPageRaisesTheHerosStatsOnceTheRuneScreenCloses() {
		UnitDialog dialog = Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		// Attack is read before the rune screen opens, and the comparison comes only after the
		// zodiac screen is closed.
		int atk = dialog.common.calculatedUnitAtk;
		session.Tap(Heroes.Growth, "rune", null, 3f);
		ZodiacManager zodiac = session.Open<ZodiacManager>();
		// The first rune button in the zodiac screen is picked and then equipped from its info
		// screen.
		session.Send(zodiac.GetComponentsInChildren<RuneItemButton>()[0], "clicked", 1f);
		session.Send(session.Open<RuneItemInfoManager>(), "equipClicked", 3f);
		session.Send(zodiac, "close", 3f);
		Assert.True(dialog.common.calculatedUnitAtk > atk);
	}

	[Fact]
	public void GrowthPageSubDialogsShowTheHeroTheyAreOpenedFor() {
		foreach (string button in new[] { "evolveClicked", "limitClicked", "tradeClicked", "transcendanceClicked" }) {
			// Each button starts over from the hero list, so the sub-dialog opened in one pass is
			// not in the way of the next.
			UnitDialog dialog = Heroes.OpenHero(session, 0);
			session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
			session.Tap(Heroes.Growth, button, null, 1f);
			// The screen dump also serves as the failure message for the presence checks below.
			string screen = session.Screen();
			Assert.Contains("Knight Captain", screen);
			switch (button) {
			case "evolveClicked":
				// The evolve price of the hero's grade from the list's table.
				UnitEvolveDialog evolve = GameObject.Find(Heroes.Growth + "/AddPanel/UnitEvolveDialog(Clone)").GetComponent<UnitEvolveDialog>();
				// Same checks reference identity: the evolve dialog must work on the very model
				// the hero dialog holds.
				Assert.Same(dialog.common, evolve.equipParent.common);
				// Index 3 is the leader's grade, and the dump writes labels as [label "text"], so
				// the comma-formatted price must appear in that form.
				Assert.Contains("[label \"" + ServerData.getNumberFormatComma(dialog.invenParent.evolveGoldTable[3]) + "\"]", screen);
				break;
			case "limitClicked":
				Assert.True(GameObject.Find(Heroes.Growth + "/AddPanel/UnitLimitDialog(Clone)") != null, screen);
				break;
			case "tradeClicked":
				Assert.True(GameObject.Find(Heroes.Growth + "/AddPanel/UnitTradeDialog(Clone)") != null, screen);
				break;
			default:
				Assert.True(GameObject.Find(Heroes.Growth + "/AddPanel/UnitTranscendanceDialog(Clone)") != null, screen);
				break;
			}
		}
	}

	[Fact]
	public void SlotExpansionShowsTheSlotsAndBuysFiveForRubies() {
		Heroes.OpenList(session);
		string count = Heroes.Label(Heroes.List + "/LabelPanel/countLabel");
		// The slot maximum is the number after the slash: a label of 12 / 30 gives 30.
		int max = int.Parse(count.Substring(count.IndexOf('/') + 1).Trim());
		long cash = ServerData.cash;
		session.Tap(Heroes.List, "invenadd", null, 1f);
		string popup = "PopUp/slotExpansionPopup(Clone)";
		// The popup shows the current maximum and the maximum after buying five more.
		Assert.Equal(max.ToString(), Heroes.Label(popup + "/SlotPlusPaenl/LabelPanel/basicCostLabel"));
		Assert.Equal((max + 5).ToString(), Heroes.Label(popup + "/SlotPlusPaenl/LabelPanel/afterCostLabel"));

		session.Tap(popup, "ok", null, 2f);
		// Five slots cost 50 rubies, taken from ServerData.cash once ok is tapped.
		Assert.Equal(cash - 50, ServerData.cash);
		Assert.EndsWith("/" + (max + 5), Heroes.Label(Heroes.List + "/LabelPanel/countLabel"));
	}

	// The team's power is the sum of its heroes' battle points (UnitCommonModel.calculateUnitStat).
	static int TeamPower(TeamDialog team) {
		// Each stage card in the grid adds its battle point once for every team member whose
		// serverid matches its server id, so cards outside the team add nothing.
		int power = 0;
		foreach (UnitItemStage card in GameObject.Find("TeamDialogPanel/TeamDialog(Clone)/UnitPanel/Grid").GetComponentsInChildren<UnitItemStage>())
			foreach (Newtonsoft.Json.Linq.JToken member in team.teamUnitList)
				if (member.Value<long>("serverid") == card.common.serverId)
					power += card.common.battlePoint;
		return power;
	}

	[Fact]
	public void TeamDialogShowsTheTeamsPowerAndSavesAChangedTeam() {
		Heroes.OpenList(session);
		session.Tap(Heroes.List, "showTeamClicked", null, 3f);
		string path = "TeamDialogPanel/TeamDialog(Clone)";
		TeamDialog team = GameObject.Find(path).GetComponent<TeamDialog>();
		Assert.Equal(3, team.teamUnitList.Count);
		Assert.Equal("3/5", Heroes.Label(path + "/CountLabel"));
		// A positive power keeps the label check below from passing on an empty sum.
		Assert.True(TeamPower(team) > 0);
		Assert.Equal(ServerData.getNumberFormatComma(TeamPower(team)), Heroes.Label(path + "/AttackScoreLabel"));

		// Out goes C0003 (card 1), in comes C0006 (card 3); the cards show it and the power follows.
		session.Tap(path + "/UnitPanel/Grid/001UnitItemStage(Clone)", "clicked");
		session.Tap(path + "/UnitPanel/Grid/003UnitItemStage(Clone)", "clicked");
		// SelectSprite is found only while it is active, so its absence marks a card as not
		// picked.
		Assert.Null(GameObject.Find(path + "/UnitPanel/Grid/001UnitItemStage(Clone)/SelectSprite"));
		Assert.NotNull(GameObject.Find(path + "/UnitPanel/Grid/003UnitItemStage(Clone)/SelectSprite"));
		Assert.Equal(ServerData.getNumberFormatComma(TeamPower(team)), Heroes.Label(path + "/AttackScoreLabel"));
		// Tapping a picked card again drops it.
		session.Tap(path + "/UnitPanel/Grid/003UnitItemStage(Clone)", "clicked");
		Assert.Equal("2/5", Heroes.Label(path + "/CountLabel"));
		// The second tap picks C0006 again, so the team saved by ok holds it.
		session.Tap(path + "/UnitPanel/Grid/003UnitItemStage(Clone)", "clicked");
		session.Tap(path, "ok", null, 2f);
		Assert.Null(GameObject.Find(path));

		// The server kept it: the team loads again with C0006 and without C0003.
		Heroes.OpenList(session);
		session.Tap(Heroes.List, "showTeamClicked", null, 3f);
		team = GameObject.Find(path).GetComponent<TeamDialog>();
		var ids = new List<string>();
		foreach (Newtonsoft.Json.Linq.JToken member in team.teamUnitList)
			ids.Add(member.Value<string>("unitid"));
		Assert.Contains("C0006", ids);
		Assert.DoesNotContain("C0003", ids);
		// Closing the team dialog leaves the shared session free for the next test.
		session.Tap(path, "close", null, 1f);
	}

	[Fact]
	public void EncyclopediaListsARegionsHeroesAndShowsAHerosStatsAtLevelThirty() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "encyclopediaClicked", null, 3f);
		session.Tap("DialogPanel/encyclopediaMenuDialog(Clone)", "normalClicked", null, 3f);
		string dialog = "DialogPanel/EncyclopediaDialog(Clone)";
		session.Tap(dialog, "eastern", null, 1f);
		// The eastern region holds Shield Bearer and Archer, both owned.
		Assert.Equal("2 / 2", Heroes.Label(dialog + "/labelPanel/unitCountLabel"));

		// Tapping the region's unit card opens the Shield Bearer dialog checked below.
		session.Tap(dialog + "/gridPanel/Grid/EncyclopediaUnitItemButton(Clone)", "clicked", null, 3f);
		string unit = "DialogPanel/EncyclopediaUnitDialog(Clone)";
		Assert.Contains("Shield Bearer", Heroes.Label(unit + "/unitHeroPanel/heroInfo/labelPanel/nameLabel"));
		// The stat table key is the unit id followed by the grade, matching the C0003 and grade 2
		// given to setEnemyInfo.
		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash["C00032"];
		UnitCommonModel model = new UnitCommonModel();
		model.setEnemyInfo("C0003", "2", 30);
		model.calculateUnitStat(stat, new AttackModelManager("C00032", null));
		// At level 30 the attack is the base plus 29 level steps of its increase, rounded: baseAtk
		// 100 and incAtk 4.2 give 100 + RoundToInt(121.8) = 222.
		Assert.Equal(stat.baseAtk + Mathf.RoundToInt(stat.incAtk * 29), model.calculatedUnitAtk);
		string panel = unit + "/AddPanel/EncyclopediaEquipPanel(Clone)/";
		Assert.Equal(model.calculatedUnitAtk.ToString(), Heroes.Label(panel + "AtkLabel"));
		Assert.Equal(model.calculatedUnitMaxHp.ToString(), Heroes.Label(panel + "HpLabel"));
	}

	[Fact]
	public void EpisodeStoryPlaysItsCutSceneAndPaysItsRewardOnce() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "encyclopediaClicked", null, 3f);
		session.Tap("DialogPanel/encyclopediaMenuDialog(Clone)", "episodeClicked", null, 3f);
		string story = "DialogPanel/EncyclopediaDialog(Clone)/storyPanel/Grid/storyListButton(Clone)";
		Assert.Equal("STORY_1", Heroes.Label(story + "/TitleLabel"));
		Assert.NotNull(GameObject.Find(story + "/RewardSprite"));
		// Rubies are read before the story plays, so the reward can be checked as a change.
		long cash = ServerData.cash;

		// The story plays in the cutScene scene, which ends back in the town's story list.
		session.Tap(story, "clicked", null, 10f);
		Assert.Equal("The fort on the border has fallen. We ride at dawn to take it back.", Heroes.Label("DialogPanel/cutSceneDialog(Clone)/labelPanel/textLabel"));
		// The long waits cover loading the cut scene and then loading the town again.
		session.Tap("DialogPanel/cutSceneDialog(Clone)", "clicked", null, 20f);
		Assert.Equal("town", Application.loadedLevelName);
		// The story pays 10 rubies; its list entry stays but loses the reward mark.
		Assert.Equal(cash + 10, ServerData.cash);
		Assert.NotNull(GameObject.Find(story));
		Assert.Null(GameObject.Find(story + "/RewardSprite"));
	}

	[Fact]
	public void CostumeDialogOpensFromTheHeroAndBuysAHerosCostume() {
		Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "costumeClicked", null, 3f);
		string costumes = "DialogPanel/CostumeDialog(Clone)/ViewDrag/TeamUnitAddDrag(Clone)/Panel/";
		// Card 001 is Knight Captain, so card 000, tapped next, is Shield Bearer.
		Assert.Equal("Knight Captain", Heroes.Label(costumes + "001costumeUnitItemButton/Label/Name"));
		// Shield Bearer's costume is priced in gold, above the rubies the player has.
		session.Tap(costumes + "000costumeUnitItemButton", "clicked", null, 3f);
		string detail = "DialogPanel/costumeDetailDialog(Clone)";
		Assert.Contains("Shield Bearer", Heroes.Label(detail + "/unitHeroPanel/heroInfo/nameLabel"));
		// The detail dialog's cash button shows the player's current rubies, comma-formatted.
		Assert.Equal(ServerData.getNumberFormatComma(ServerData.cash), Heroes.Label(detail + "/ButtonPanel/CashButton/CashLabel"));
		string item = detail + "/ShopPanel/ShopCostumePanel/GridPanel/Grid/000costumeShopItemButton";
		int price = int.Parse(Heroes.Label(item + "/ButtonPanel/BuyButton/CostLabel"));
		long gold = ServerData.gold;
		int cash = ServerData.cash;
		// Short of gold, the gold prompt, whose ok opens the gold shop.
		ServerData.gold = price - 1;
		session.Tap(item, "buy", null, 1f);
		ServerData.gold = gold;
		Assert.Equal(Lang.getString("CL00590"), Heroes.Label("PopUp/ShopConfirmDialog(Clone)/TextLabel"));
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.NotNull(session.Open<ShopDialog>());

		// With the real gold, the buy goes through its confirm dialog.
		session.Tap(item, "buy", null, 1f);
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(gold - price, ServerData.gold);
		// Rubies stay unchanged because this costume is paid in gold.
		Assert.Equal(cash, ServerData.cash);
		Assert.NotNull(ServerData.getPlayerCostume("C0003_COS1"));
	}

	// The costume list shows the hero dialog that opened it again when it closes.
	[Fact]
	public void CostumeListClosedShowsTheHeroDialogAgain() {
		Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "costumeClicked", null, 3f);
		session.Tap("DialogPanel/CostumeDialog(Clone)", "close", null, 2f);
		// The screen dump is the failure message, so a failure names what is shown instead.
		Assert.True(GameObject.Find(Heroes.Dialog) != null, session.Screen());
	}

	[Fact]
	public void LeaderPickerListsTheLeadersAndMakesOneTheAccountsLeader() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "accountClicked", null, 2f);
		session.Tap("DialogPanel/AccountInfoDialog(Clone)", "leader", null, 3f);
		string card = "DialogPanel/accountLeaderPrefab(Clone)/ViewDrag/TeamUnitAddDrag(Clone)/Panel/0UnitItemLeaderButton(Clone)";
		Assert.Equal("[5ab4ff]Knight Captain", Heroes.Label(card + "/Label/Name"));
		// The star sprite name carries the hero's grade, and the leader is grade 3.
		Assert.Equal("6Star3", GameObject.Find(card + "/StarSprite").GetComponent<UISprite>().spriteName);

		session.Tap(card, "clicked", null, 2f);
		// Picking the card makes L0033 the account's hero id, and the town portrait sprite then
		// shows the unit id L003.
		Assert.Equal("L0033", ServerData.heroid);
		Assert.Null(GameObject.Find("DialogPanel/accountLeaderPrefab(Clone)"));
		Assert.Equal("L003", GameObject.Find("InterfacePanel/Interface/CharacterInfoPanel/CharacterSprite").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TrainingCampSendsAFreeHeroToTrain() {
		session.BackToTown();
		// The stage number is set to ServerData.TRAININGLOCK only for the tap that opens the camp;
		// the finally puts the real stage back even when the tap throws.
		int stage = ServerData.stageNum;
		ServerData.stageNum = ServerData.TRAININGLOCK;
		try {
			session.Tap("InterfacePanel/Interface", "training", null, 3f);
		} finally {
			ServerData.stageNum = stage;
		}
		string camp = "DialogPanel/trainingCampDialog(Clone)";
		// The camp starts with no hero in training.
		Assert.StartsWith("0/", Heroes.Label(camp + "/CountLabel"));
		session.Tap(camp, "addClicked", null, 3f);
		string select = "PopUp/trainingSelectDialog(Clone)";
		Assert.NotNull(GameObject.Find(select));
		UnitTrainingItemButton free = null;
		// Of the buttons in the select dialog, the loop keeps the last one whose name ends in
		// Swordsman.
		foreach (UnitTrainingItemButton button in GameObject.Find(select).GetComponentsInChildren<UnitTrainingItemButton>())
			if (button.transform.FindChild("Label/Name").GetComponent<UILabel>().text.EndsWith("Swordsman"))
				free = button;
		Assert.NotNull(free);
		// The tap needs a path, so the button's path below the select dialog is rebuilt from its
		// transform.
		session.Tap(select + "/" + Path(free.transform, select), "clicked", null, 1f);
		session.Tap("PopUp/trainingStartPopup(Clone)", "ok", null, 2f);
		Assert.StartsWith("1/", Heroes.Label(camp + "/CountLabel"));
	}

	/// <summary>
	/// Climbs from t toward root, putting each parent's name in front, and stops just below the
	/// root object: a button under Grid under the select dialog gives Grid/button. If root is not
	/// found, the path runs up to the scene's top object.
	/// </summary>
	static string Path(Transform t, string root) {
		string path = t.name;
		while (t.parent != null && t.parent.gameObject != GameObject.Find(root)) {
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
}

// Jobs that use up a free hero (C0006, C0008, the grade 6 C0003s): each signs in on its own.
[Collection("Engine")]
public class SellHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public SellHeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void SellScreenListsTheFreeHeroesAndSellsThePickedOnesForTheirGradesPrice() {
		Heroes.OpenList(session);
		session.Tap(Heroes.List, "showSellHeroClicked", null, 3f);
		string sell = "DialogPanel/sellHeroDialog(Clone)";
		string card = sell + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/003InvenUnitItemButton";
		// Locked heroes and the team's are not for sale: the free heroes are listed (C0006 last), the locked
		// C0003's card (001) is not.
		Assert.Equal("C0006", GameObject.Find(card + "/UnitSprite").GetComponent<UISprite>().spriteName);
		Assert.Null(GameObject.Find(sell + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/001InvenUnitItemButton"));
		Assert.Null(GameObject.Find(sell + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/004InvenUnitItemButton"));
		InvenHeroDialog list = GameObject.Find(sell).GetComponent<InvenHeroDialog>();
		// The expected price is the first entry of the dialog's sell table.
		int price = list.sellGoldTable[0];
		long gold = ServerData.gold;

		session.Tap(card, "clicked", null, 1f);
		// Picking the card shows its price as the sell total.
		Assert.Equal(price.ToString(), Heroes.Label(sell + "/SellHeroGoldLabel"));
		session.Tap(sell, "OnClickSellHero", null, 2f);
		Assert.Equal(gold + price, ServerData.gold);
		// After the sale the total resets to 0, and the count drops from seven heroes to six.
		Assert.Equal("0", Heroes.Label(sell + "/SellHeroGoldLabel"));
		Assert.StartsWith("6 /", Heroes.Label(sell + "/LabelPanel/countLabel"));
	}
}

[Collection("Engine")]
public class UpgradeHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public UpgradeHeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void UpgradeFeedsTheFreeHeroToTheLeaderForTheMaterialsGradePrice() {
		UnitDialog dialog = Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "upgradeClicked", null, 1f);
		string up = Heroes.Growth + "/AddPanel/UnitUpgradeDialog(Clone)";
		// The list of materials leaves the hero itself out.
		Assert.Null(GameObject.Find(up + "/GridPanel/Grid/000UnitUpItemButton"));
		// The material's gold cost and the experience it gives are the first entries of the list's
		// tables.
		long price = dialog.invenParent.goldTable[0];
		int exp = dialog.invenParent.levelupExpTable[0];
		long gold = ServerData.gold;
		long heroExp = dialog.common.currentExp;

		session.Tap(up + "/GridPanel/Grid/006UnitUpItemButton", "clicked", null, 1f);
		// One material is picked of the five allowed.
		Assert.Equal("1/5", Heroes.Label(up + "/SelectPanel/CountLabel"));
		Assert.Equal("+" + exp, Heroes.Label(up + "/SelectPanel/ExpLabel"));
		Assert.Equal(ServerData.getNumberFormatComma(price), Heroes.Label(up + "/ButtonPanel/UpgradeButton/GoldLabel"));

		session.Tap(up, "upgradeClicked", null, 3f);
		Assert.Equal(gold - price, ServerData.gold);
		Assert.NotNull(GameObject.Find("PopUp/UnitUpgradeResultDialog(Clone)"));
		// The leader gains exactly the material's experience, and the material leaves the list,
		// taking it from seven heroes to six.
		Assert.Equal(heroExp + exp, dialog.common.currentExp);
		Assert.StartsWith("6 /", dialog.invenParent.getInvenCountString());
	}
}

[Collection("Engine")]
public class StorageHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public StorageHeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void StorageTakesThePickedHeroOutOfTheList() {
		Heroes.OpenList(session);
		session.Tap(Heroes.List, "storage", null, 3f);
		string storage = "DialogPanel/heroStorageDialog(Clone)";
		// Card 006 holds C0006, the hero put into storage.
		session.Tap(storage + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/006StorageUnitItemButton", "clicked", null, 1f);
		session.Tap(storage, "storage", null, 3f);
		Assert.Equal("C0006", GameObject.Find(storage + "/StoragePanel/GridPanel/Grid/storageItemButton(Clone)/Unit/UnitSprite").GetComponent<UISprite>().spriteName);
		Assert.Null(GameObject.Find(storage + "/ViewDrag/TeamUnitAddDrag(Clone)/Panel/006StorageUnitItemButton"));
		// The storage counter reads one hero out of 20.
		Assert.Equal("1 / 20", Heroes.Label(storage + "/ButtonPanel/StorageAddButton/countLabel"));
	}
}

// The evolve page of the leader (grade 3, its category's medals E3001) and the stone combination it opens.
[Collection("Engine")]
public class EvolveHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;
	const string Evolve = Heroes.Growth + "/AddPanel/UnitEvolveDialog(Clone)";

	public EvolveHeroJobTests(TownSession session) {
		this.session = session;
	}

	static int Count(string itemid) {
		// Anything that is not an InvenItemModel, null included, counts as zero, so a used-up item
		// reads 0.
		InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
		return model != null ? model.count : 0;
	}

	/// <summary>
	/// Opens the leader's dialog, its growth page and the evolve page, and returns the hero dialog
	/// so tests can read its model and tables.
	/// </summary>
	UnitDialog OpenEvolve() {
		UnitDialog dialog = Heroes.OpenHero(session, 0);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "evolveClicked", null, 1f);
		return dialog;
	}

	[Fact]
	public void EvolveSpendsTheGoldAndMedalsOfTheHerosGradeAndTheHeroRisesAGrade() {
		UnitDialog dialog = OpenEvolve();
		int grade = dialog.common.grade;
		// Both tables are indexed by the hero's current grade, so grade 3 reads their fourth
		// entries.
		int price = dialog.invenParent.evolveGoldTable[grade];
		int medals = dialog.invenParent.evolveMedalTable[grade];
		int owned = Count("E3001");
		// The label reads owned slash needed: 12 medals owned and 10 needed show 12/10.
		Assert.Equal(owned + "/" + medals, Heroes.Label(Evolve + "/_EvolvePanel/TypePanel/Label"));
		long gold = ServerData.gold;

		session.Tap(Evolve, "upgradeClicked", null, 10f);
		Assert.Equal(gold - price, ServerData.gold);
		Assert.Equal(owned - medals, Count("E3001"));
		Assert.NotNull(GameObject.Find("DialogPanel/UnitEvolveResultDialog(Clone)"));
		Assert.Equal(grade + 1, dialog.common.grade);
		// The star sprite follows the new grade: grade 3 rising to 4 expects 6Star4.
		Assert.Equal("6Star" + (grade + 1), GameObject.Find(Heroes.Dialog + "/unitHeroPanel/heroInfo/spritePanel/starSprite").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void EvolvePagesStoneButtonCombinesTenShardsIntoAnEvolveStoneForItsPrice() {
		OpenEvolve();
		session.Tap(Evolve, "goStoneMix", null, 3f);
		string mix = "DialogPanel/fragmentsCombinationDialog(Clone)";
		string stone = mix + "/SelectItemPanel/RankStoneItemPanel/meleeStoneItem";
		// E3000 counts shards and E3001 counts evolve stones, the same medals the evolve page
		// spends.
		int shards = Count("E3000");
		int stones = Count("E3001");
		Assert.Equal(shards.ToString(), Heroes.Label(mix + "/UpgradeStonePanel/AmountLabel"));
		Assert.Equal(stones.ToString(), Heroes.Label(stone + "/ItemPanel/CountLabel"));

		session.Tap(stone, "OnClickEvolItem", null, 1f);
		// The price comes from the stone's item row, makePrice.
		long price = ((BaseItemModel)ServerData.itemId2BaseItemModelHash["E3001"]).makePrice;
		Assert.Equal(price.ToString(), Heroes.Label(mix + "/SelectItemPanel/CombinationPanel/CostPanel/LabelPanel/costLabel"));
		Assert.Equal("x10", Heroes.Label(mix + "/MaterialStonePanel/SelectItem/countLabel"));
		long gold = ServerData.gold;

		session.Tap(mix, "OnClickStart", null, 5f);
		Assert.Equal(gold - price, ServerData.gold);
		// One combination uses ten shards and yields one stone.
		Assert.Equal((shards - 10).ToString(), Heroes.Label(mix + "/UpgradeStonePanel/AmountLabel"));
		Assert.Equal((stones + 1).ToString(), Heroes.Label(stone + "/ItemPanel/CountLabel"));
		Assert.Equal("E3001", GameObject.Find("DialogPanel/fragmentsCompletePopup(Clone)/RewardItemPanel/FragmentsItembutton/SpritePanel/itemsprite").GetComponent<UISprite>().spriteName);
	}
}

[Collection("Engine")]
public class TradeHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public TradeHeroJobTests(TownSession session) {
		this.session = session;
	}

	/// <summary>
	/// Counts the list's sorted entries whose grade equals the given one.
	/// </summary>
	static int OfGrade(InvenHeroDialog list, int grade) {
		int count = 0;
		foreach (Newtonsoft.Json.Linq.JToken unit in list.sortedList)
			if (unit.Value<int>("grade") == grade)
				count++;
		return count;
	}

	[Fact]
	public void TradeTurnsTwoHeroesOfAGradeIntoOneOfTheNextForTheGradesPrice() {
		// Card 6 is C0006, the last in grade order.
		UnitDialog dialog = Heroes.OpenHero(session, 6);
		Assert.Equal("C0006", dialog.common.unitId);
		InvenHeroDialog list = dialog.invenParent;
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "tradeClicked", null, 1f);
		string trade = Heroes.Growth + "/AddPanel/UnitTradeDialog(Clone)";
		// The trade price is indexed by the hero's grade.
		int price = list.tradeGoldTable[dialog.common.grade];
		Assert.Equal(ServerData.getWealthFormatComma(price), Heroes.Label(trade + "/MainBG/UnitBox/LabelChild/GOLD"));
		session.Tap(trade, "touchClicked", null, 1f);
		// The partners: free heroes of the grade at the top level and enchantment, here C0008 alone.
		UnitTradeItemButton partner = Assert.Single(GameObject.Find(trade).GetComponentsInChildren<UnitTradeItemButton>());
		Assert.Equal("C0008", partner.common.unitId);
		int ones = OfGrade(list, 1);
		int twos = OfGrade(list, 2);
		long gold = ServerData.gold;

		// The partner is picked by sending clicked to its component rather than by tapping a path.
		session.Send(partner, "clicked", 1f);
		session.Tap(trade, "upgradeClicked", null, 10f);
		Assert.Equal(gold - price, ServerData.gold);
		Assert.NotNull(GameObject.Find("DialogPanel/UnitTradeResultDialog(Clone)"));
		// The hero dialog closes once the trade is done.
		Assert.Null(GameObject.Find(Heroes.Dialog));
		// Two grade 1 heroes go and one grade 2 comes in, taking seven heroes to six.
		Assert.Equal(ones - 2, OfGrade(list, 1));
		Assert.Equal(twos + 1, OfGrade(list, 2));
		Assert.StartsWith("6 /", list.getInvenCountString());
	}

	[Fact]
	public void TradeTappedBeforeAPartnerIsPickedAsksNothing() {
		InvenHeroDialog list = Heroes.OpenHero(session, 1).invenParent;
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "tradeClicked", null, 1f);
		string trade = Heroes.Growth + "/AddPanel/UnitTradeDialog(Clone)";
		// The partner list is opened, but no partner is picked before the trade button is tapped.
		session.Tap(trade, "touchClicked", null, 1f);

		session.Tap(trade, "upgradeClicked", null, 3f);
		// No trade request went out: none was answered, and the back key still works.
		Assert.Null(list.evolveID);
		Assert.False(ServerData.isBackKeyLock);
	}
}

// The locked grade 6 Shield Bearer (the fourth card) with the other one as the material.
[Collection("Engine")]
public class LimitHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public LimitHeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void LimitBreakUsesUpATopGradeHeroAndOpensThePickedAccessorySlotForItsPrice() {
		UnitDialog dialog = Heroes.OpenHero(session, 4);
		Assert.Equal(6, dialog.common.grade);
		Assert.False(dialog.common.isAccOpen1);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "limitClicked", null, 1f);
		string limit = Heroes.Growth + "/AddPanel/UnitLimitDialog(Clone)";
		// The limit break price is a single value on the list, not a table indexed by grade.
		int price = dialog.invenParent.unitLimitPrice;
		Assert.Equal(ServerData.getWealthFormatComma(price), Heroes.Label(limit + "/MainBG/UnitBox/LabelChild/GOLD"));
		// Exactly one material is offered, and it is the other grade 6 hero.
		UnitLimitItemButton material = Assert.Single(GameObject.Find(limit).GetComponentsInChildren<UnitLimitItemButton>());
		Assert.Equal(6, material.common.grade);
		long gold = ServerData.gold;

		session.Send(material, "clicked", 1f);
		session.Tap(limit, "limitClicked", null, 1f);
		// The slot popup's earClicked opens only the first accessory slot and raises the skill
		// level to 2.
		session.Tap("PopUp/LimitSlotSelectPopup(Clone)", "earClicked", null, 3f);
		Assert.NotNull(GameObject.Find("DialogPanel/unitLimitResult(Clone)"));
		Assert.True(dialog.common.isAccOpen1);
		Assert.False(dialog.common.isAccOpen2);
		Assert.Equal(2, dialog.common.skillLevel);
		Assert.Equal(gold - price, ServerData.gold);
		// The material is used up, which leaves six heroes.
		Assert.StartsWith("6 /", dialog.invenParent.getInvenCountString());
	}
}

[Collection("Engine")]
public class TranscendHeroJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public TranscendHeroJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void TranscendenceUsesUpAFullyGrownTwinAndRaisesTheHerosLevelCap() {
		UnitDialog dialog = Heroes.OpenHero(session, 4);
		session.Tap(Heroes.Dialog, "equipClicked", null, 1f);
		session.Tap(Heroes.Growth, "transcendanceClicked", null, 1f);
		string transcend = Heroes.Growth + "/AddPanel/UnitTranscendanceDialog(Clone)";
		// The price is indexed by how many transcendences the hero already has.
		int price = dialog.invenParent.unitTranscendanceGoldTable[dialog.common.transcendance];
		Assert.Equal(ServerData.getWealthFormatComma(price), Heroes.Label(transcend + "/MainBG/UnitBox/LabelChild/GOLD"));
		session.Tap(transcend, "touchClicked", null, 1f);
		// The only material offered has the same unit id as the hero.
		UnitTranscendanceItemButton twin = Assert.Single(GameObject.Find(transcend).GetComponentsInChildren<UnitTranscendanceItemButton>());
		Assert.Equal(dialog.common.unitId, twin.common.unitId);
		int level = dialog.common.level;
		long gold = ServerData.gold;

		session.Send(twin, "clicked", 1f);
		session.Tap(transcend, "upgradeClicked", null, 8f);
		string result = "DialogPanel/unitTranscendanceResult(Clone)";
		Assert.Equal("7Star1", GameObject.Find(result + "/UnitInfoPanel/starSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(level.ToString(), Heroes.Label(result + "/LevelInfoPanel/BeforeLevel"));
		// After one transcendence, the new cap shown is the second entry of
		// ServerData.UNITMAXLEVEL_ARRAY, and the level before is the hero's unchanged level.
		Assert.Equal(ServerData.UNITMAXLEVEL_ARRAY[1].ToString(), Heroes.Label(result + "/LevelInfoPanel/AfterLevel"));
		Assert.Equal(gold - price, ServerData.gold);
		Assert.StartsWith("6 /", dialog.invenParent.getInvenCountString());
	}
}
