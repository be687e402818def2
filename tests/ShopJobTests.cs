/*
 * Drives the shop's jobs from the town through the shared TownSession fixture. xUnit builds a new
 * instance for each fact, so the constructor's BackToTown starts every test in town, while
 * balances and the purchase list carry over from earlier facts. Each test therefore reads a
 * balance before its action and asserts the difference. Real-money tests count the purchase list
 * first and take only the new entries. When a test sets ServerData.isRealPurchaseOn, it does so
 * inside try/finally, so the flag is always reset and later tests take the server path again.
 */
using System.Linq;
using EVNEREN;
using UnityEngine;
using Xunit;

// The shop's jobs from the town: the summons, the shop's tabs, the black market and the packages. What is paid with
// gold, rubies or society points goes through the game server stand-in and spends what it should; what is paid with
// real money goes to the billing stand-in (or, off the live server, to the server without a receipt) and ends unpaid.
[Collection("Engine")]
public class ShopJobTests : IClassFixture<TownSession> {
	/// <summary>
	/// One fixture instance serves every fact in the class, so any state a test leaves behind is
	/// seen by the tests that run after it.
	/// </summary>
	readonly TownSession session;

	public ShopJobTests(TownSession session) {
		this.session = session;
		// Every fact begins in town, whatever screen the previous fact ended on.
		session.BackToTown();
	}

	[Fact]
	public void SummonSpendsItsPriceAndShowsTheDrawnHero() {
		session.Tap("InterfacePanel/Interface", "summonClicked", null, 2f);
		ShopSummonItemButton[] offers = session.All<ShopSummonItemButton>();
		// Assert.Equal compares the titles as a sequence, so the grid's order matters as well as
		// its contents.
		Assert.Equal(new[] { "Friendship Summon", "Contract Summon", "Gold Summon", "Name Change" }, offers.Select(o => session.Text(o, "LabelPanel/Title")));
		long gold = ServerData.gold;

		// The third of the grid's same-named offers, by its index as the screen prints it.
		string third = "DialogPanel/ShopDialog(Clone)/ContentPanel/ShopSummonPanel(Clone)/GridPanel/Grid/ShopSummonItemButton(Clone)[3]";
		// The screen dump prints each label's text in brackets after its path. This ties the price
		// shown on the third offer to the amount deducted.
		Assert.Contains(third + "/ButtonPanel/SummonButton/Label [label \"5,000\"]", session.Screen());
		session.Tap(third, "clicked", null, 2f);
		Assert.Equal(gold - 5000, ServerData.gold);
		ShopRandomPickDialog result = session.Open<ShopRandomPickDialog>();
		Assert.NotNull(result);
		EngineHost.Run(3f);
		session.Send(result, "clicked", 5f);
		Assert.Equal("CL00637", session.Text(result, "PurachasePanel/InfoPanel/LabelPanel/Title"));
		// N0 adds group separators, so 12345 gold is expected as "12,345" under an English
		// culture. The shop's gold label must match the new balance.
		Assert.Equal(string.Format("{0:N0}", ServerData.gold), session.Text(session.Open<ShopDialog>(), "ButtonPanel/GoldButton/GoldLabel"));
	}

	// A ruby pack started from the shop: off the live server the shop asks the game server without a receipt (the
	// stand-in grants nothing without one); on the live server it goes to the store's billing, which answers unpaid.
	[Fact]
	public void RubyPurchaseStartedFromTheShopEndsUnpaid() {
		// The first pack is bought with isRealPurchaseOn still false. It takes the server path,
		// which grants nothing without a receipt and answers with the toast checked at 294.
		session.Tap("InterfacePanel/Interface", "cashClickedBase", null, 2f);
		ShopItem[] rubies = session.All<ShopItem>();
		Assert.Equal(new[] { "100 Rubies", "550 Rubies" }, rubies.Select(r => session.Text(r, "nameLabel")));
		int cash = ServerData.cash;

		session.Send(rubies[0], "clicked");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 0.5f);
		Assert.Equal(cash, ServerData.cash);
		Assert.Contains("PopUp/toast(Clone) [label \"The purchase was not paid: no billing receipt.\"]", session.Screen());

		// Counted before the billing attempt, so Skip(bought).Single() at 305 fails if billing
		// records no purchase or more than one.
		int bought = IAPManager.iapManager.purchases.Count;
		// The flag is switched only around this attempt. The finally block resets it even if a tap
		// throws, so later facts still reach the server without billing.
		ServerData.isRealPurchaseOn = true;
		try {
			EngineHost.Run(3f);
			session.Send(rubies[1], "clicked");
			session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		} finally {
			ServerData.isRealPurchaseOn = false;
		}
		StorePurchase purchase = IAPManager.iapManager.purchases.Skip(bought).Single();
		Assert.Equal("ruby_550", purchase.productId);
		Assert.False(purchase.paid);
		// The same baseline from 289 covers both attempts: neither the refused server path nor the
		// unpaid billing path changes the rubies.
		Assert.Equal(cash, ServerData.cash);
	}

	[Fact]
	public void GoldAndStaminaAreBoughtWithRubies() {
		session.Tap("InterfacePanel/Interface", "cashClickedBase", null, 2f);
		ShopDialog shop = session.Open<ShopDialog>();
		session.Send(shop, "goldClicked");
		ShopItem gold = session.All<ShopItem>().First();
		int cash = ServerData.cash;
		long owned = ServerData.gold;
		session.Send(gold, "clicked");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(cash - 10, ServerData.cash);
		Assert.Equal(owned + 1000, ServerData.gold);
		// The shop's own cash label must be refreshed with the new balance, formatted with
		// separators.
		Assert.Equal(string.Format("{0:N0}", ServerData.cash), session.Text(shop, "ButtonPanel/CashButton/CashLabel"));

		session.Send(shop, "staminaClicked");
		int stamina = ServerData.stamina;
		session.Send(session.All<ShopItem>().First(), "clicked");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(cash - 15, ServerData.cash);
		Assert.Equal(stamina + 10, ServerData.stamina);
	}

	[Fact]
	public void CostumeIsBoughtWithRubies() {
		session.Tap("InterfacePanel/Interface", "cashClickedBase", null, 2f);
		session.Send(session.Open<ShopDialog>(), "costumeClicked");
		ShopCostumeItemButton costume = session.All<ShopCostumeItemButton>().First();
		Assert.Equal("COS_L003_1", session.Text(costume, "LabelPanel/TitleLabel"));
		int cash = ServerData.cash;
		session.Send(costume, "buy");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(cash - 100, ServerData.cash);
		// Once the costume is bought its Buy button is hidden, so the same costume cannot be
		// bought a second time.
		Assert.False(costume.transform.Find("ButtonPanel/BuyButton").gameObject.activeSelf);
	}

	[Fact]
	public void BlackMarketSellsItsStockForGold() {
		int stage = ServerData.stageNum;
		try {
			// One stage short of the unlock: the market must refuse to open and show the toast
			// checked at 353.
			ServerData.stageNum = ServerData.BLACKMARKETLOCK - 1;
			session.Tap("InterfacePanel/Interface", "blackMarketClicked", null, 0.5f);
			Assert.Null(session.Open<BlackMarketDialog>());
			Assert.Contains("[label \"CL00438\"]", session.Screen());

			// Exactly at the lock value the market opens. The 3-second run inside the try lets it
			// open while the raised stage is still in place.
			ServerData.stageNum = ServerData.BLACKMARKETLOCK;
			session.Tap("InterfacePanel/Interface", "blackMarketClicked", null, 3f);
		} finally {
			// Restores the real progress whether or not the taps throw, so other facts' unlock
			// checks see the real stage.
			ServerData.stageNum = stage;
		}
		BlackMarketItemButton offer = session.All<BlackMarketItemButton>().First();
		session.Send(offer, "clicked", 1f);
		Assert.NotNull(session.Open<BlackMarketItemPopup>());
		long gold = ServerData.gold;
		string shown = session.Text(offer, "Price");
		session.Send(offer, "buy", 0.5f);
		// The Price label uses n0 formatting, so a drop of 1200 gold must read "1,200" to match.
		Assert.Equal(shown, string.Format("{0:n0}", gold - ServerData.gold));
		Assert.Contains("PopUp/toast(Clone) [label \"CL00638\"]", session.Screen());
		// The list's reload shows the bought offer sold out; a refresh charges the rubies its button shows.
		EngineHost.Run(2f);
		Assert.Equal("CL00621", session.Text(offer, "Price"));
		BM_GoldAddPanel panel = session.Open<BM_GoldAddPanel>();
		int cash = ServerData.cash;
		session.Send(panel, "refreshClicked", 0.5f);
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		// The refresh cost is read from the button's Cash label and parsed as a plain int. The
		// ruby drop must equal it.
		Assert.Equal(cash - int.Parse(session.Text(panel, "ButtonPanel/ChangeButton/Cash")), ServerData.cash);
	}

	[Fact]
	public void BlackMarketJailTabSellsForJailBadges() {
		int stage = ServerData.stageNum;
		try {
			ServerData.stageNum = ServerData.GODJAILTABBLOCK;
			session.Tap("InterfacePanel/Interface", "blackMarketClicked", null, 3f);
			// Set again after the 3-second run, so the tab's own check reads the jail tab's lock
			// value when godjailClicked is sent.
			ServerData.stageNum = ServerData.GODJAILTABBLOCK;
			session.Send(session.Open<BlackMarketDialog>(), "godjailClicked", 2f);
		} finally {
			ServerData.stageNum = stage;
		}
		int badges = ServerData.godjailBadge;
		BlackMarketItemButton offer = session.Open<BM_GodjailAddPanel>().GetComponentInChildren<BlackMarketItemButton>();
		string shown = session.Text(offer, "Price");
		session.Send(offer, "buy", 1f);
		Assert.Contains("PopUp/toast(Clone) [label \"CL00638\"]", session.Screen());
		// Badges are compared as a plain ToString with no separators; for example, a price of "30"
		// must match a drop of 30 badges.
		Assert.Equal(shown, (badges - ServerData.godjailBadge).ToString());
	}

	[Fact]
	public void SpecialSummonDealsTheChosenHerosBoard() {
		session.Tap("InterfacePanel/Interface", "specialSummon", null, 3f);
		SpecialSummonSelectDialog select = session.Open<SpecialSummonSelectDialog>();
		Assert.Equal("[9900dd]Shield Bearer", session.Text(select, "HeroPanel/heroInfo/nameLabel"));
		session.Send(select, "selectHero", 1f);
		session.Tap("PopUp/specialSummonPopup(Clone)", "ok", null, 3f);

		SpecialSummonItemButton[] cards = session.All<SpecialSummonItemButton>();
		// The board deals five cards once the chosen hero is confirmed.
		Assert.Equal(5, cards.Length);
		session.Send(cards[0], "open", 1f);
		session.Tap("PopUp/specialSummonPopup(Clone)", "ok", null, 4f);
		SpecialSummonResult result = session.Open<SpecialSummonResult>();
		Assert.Equal("Shield Bearer", session.Text(result, "Unit/nameLabel"));
		// The result's close reloads the board, with the balances.
		session.Send(result, "close", 1f);
		Assert.Null(session.Open<SpecialSummonResult>());

		// Read after the first card's result is closed, so only the second opening's 5,000-gold
		// cost is measured.
		long gold = ServerData.gold;
		session.Send(session.All<SpecialSummonItemButton>()[1], "open", 1f);
		session.Tap("PopUp/specialSummonPopup(Clone)", "ok", null, 4f);
		session.Send(session.Open<SpecialSummonResult>(), "close", 1f);
		Assert.Equal(gold - 5000, ServerData.gold);
		Assert.Equal(string.Format("{0:N0}", ServerData.gold), session.Text(session.Open<SpecialSummonDialog>(), "ButtonPanel/GoldButton/GoldLabel"));
	}

	[Fact]
	public void StaminaPurchaseFromTheTownSpendsRubies() {
		// No shop screen is involved: the town's own handler buys 30 stamina for 5 rubies. The
		// cash label and the "+30" toast must both follow.
		int stamina = ServerData.stamina;
		int cash = ServerData.cash;
		session.Tap("InterfacePanel/Interface", "staminaPurchase", null, 0.5f);
		Assert.Equal(stamina + 30, ServerData.stamina);
		Assert.Equal(cash - 5, ServerData.cash);
		Assert.Equal(string.Format("{0:N0}", cash - 5), Stages.Label("InterfacePanel/Interface/LabelPanel/CashLabel"));
		Assert.Contains("PopUp/toast(Clone) [label \"+30\"]", session.Screen());
	}

	// The rename offer: a name taken by another player is refused with a word; a free one is paid for and taken.
	[Fact]
	public void RenameRefusesATakenNameAndTakesAFreeOneForItsPrice() {
		session.Tap("InterfacePanel/Interface", "summonClicked", null, 2f);
		// Single requires exactly one offer titled "Name Change" in the summon grid.
		ShopSummonItemButton rename = session.All<ShopSummonItemButton>().Single(o => session.Text(o, "LabelPanel/Title") == "Name Change");
		session.Send(rename, "clicked", 0.5f);
		ShopItemNameChangePopup popup = session.Open<ShopItemNameChangePopup>();
		popup.transform.Find("NameInput").GetComponent<UIInput>().value = "Aria";
		// "Aria" is refused before any confirm dialog appears; only the toast is checked.
		session.Send(popup, "ok", 0.5f);
		Assert.Contains("PopUp/toast(Clone) [label \"This name cannot be used.\"]", session.Screen());

		// Read after the refusal, so only the successful rename's 100-ruby price is measured.
		int cash = ServerData.cash;
		session.Send(rename, "clicked", 0.5f);
		popup = session.Open<ShopItemNameChangePopup>();
		popup.transform.Find("NameInput").GetComponent<UIInput>().value = "Hero";
		session.Send(popup, "ok", 1f);
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		Assert.Equal(cash - 100, ServerData.cash);
		// The new name is checked on the town's character panel. Because the session is shared,
		// later facts in this class also see the player as "Hero".
		session.BackToTown();
		Assert.Equal("Hero", Stages.Label("InterfacePanel/Interface/CharacterInfoPanel/NameLabel"));
	}

	// The packages sold for real money (family, level-up, ruby grail, package shop) show their goods and go to the
	// store's billing, which answers unpaid: nothing is given.
	[Fact]
	public void FamilyPackageEndsUnpaid() {
		session.Tap("InterfacePanel/Interface", "familypackageClicked", null, 2f);
		BeginnerFamilyPackage package = session.Open<BeginnerFamilyPackage>();
		Assert.Equal("FAMILY_PACKAGE_1", session.Text(package, "LabelPanel/TitleLabel"));
		AssertUnpaid(package, "purchase", "family_package1");
	}

	[Fact]
	public void LevelUpPackageGivesItsFreeRowsAndSellsThePaidOnesUnpaid() {
		session.Tap("InterfacePanel/Interface", "levelupcashClicked", null, 2f);
		LevelUpCashManager package = session.Open<LevelUpCashManager>();
		// The first row, for level 10, pays its reward without billing. The toast shows its item
		// sprite before the paid purchase is tried.
		LevelUpCashItem row = session.All<LevelUpCashItem>().First();
		Assert.Equal("Lv.10", session.Text(row, "LevelLabel"));
		session.Send(row, "rewardClicked");
		Assert.Contains("toastRewardItembutton(Clone)/SpritePanel/itemsprite [sprite E3001]", session.Screen());
		AssertUnpaid(package, "purchase", "levelup_package1");
	}

	[Fact]
	public void RubyGrailEndsUnpaid() {
		session.Tap("InterfacePanel/Interface", "rubyGrailClicked", null, 2f);
		RubyGrailPopup grail = session.Open<RubyGrailPopup>();
		Assert.Equal("x30 / 30", session.Text(grail, "GrailPanel/DescLabel"));
		AssertUnpaid(grail, "premiumPurchase", "grail_premium");
	}

	[Fact]
	public void PackageShopEndsUnpaid() {
		session.Tap("InterfacePanel/Interface", "packageShopClicked", null, 3f);
		// Single requires the package shop to list exactly one item.
		PackageShopItem item = session.All<PackageShopItem>().Single();
		Assert.Equal("PACKAGE_STARTER", session.Text(item, "LabelPanel/nameLabel"));
		session.Send(item, "purchaseClicked", 2f);
		// Of the four package tests, only this one sets the flag. The family, level-up and grail
		// purchases reach billing with it off, as their recorded purchases show.
		ServerData.isRealPurchaseOn = true;
		try {
			AssertUnpaid(session.Open<PackageShopPurchaseDialog>(), "purchaseClicked1", "package_starter");
		} finally {
			ServerData.isRealPurchaseOn = false;
		}
	}

	/// <summary>
	/// Shared check for real-money screens. It records the purchase count, rubies and gold, sends
	/// the screen's purchase message with 3 seconds to settle, and then requires exactly one new
	/// purchase. That purchase must carry the expected product id, be unpaid, and leave both
	/// balances unchanged.
	/// </summary>
	void AssertUnpaid(Component screen, string purchase, string productId) {
		int bought = IAPManager.iapManager.purchases.Count;
		int cash = ServerData.cash;
		long gold = ServerData.gold;
		session.Send(screen, purchase, 3f);
		StorePurchase made = IAPManager.iapManager.purchases.Skip(bought).Single();
		Assert.Equal(productId, made.productId);
		Assert.False(made.paid);
		Assert.Equal(cash, ServerData.cash);
		Assert.Equal(gold, ServerData.gold);
	}

	[Fact]
	public void EllanPointsChangeForTheirItem() {
		session.Tap("InterfacePanel/Interface", "packageShopClicked", null, 3f);
		session.Send(session.Open<PackageShopDialog>(), "ellanClicked");
		// The exchange dialog is found by searching the PopUp object's children directly.
		EllanPointChangeDialog change = GameObject.Find("PopUp").GetComponentInChildren<EllanPointChangeDialog>();
		long points = ServerData.ellanpoint;
		session.Send(change, "change");
		// One exchange costs 100 points and shows the item's sprite in a reward toast.
		Assert.Equal(points - 100, ServerData.ellanpoint);
		Assert.Contains("toastRewardItembutton(Clone)/SpritePanel/itemsprite [sprite E3002]", session.Screen());
	}

	// The premium tab lists its package and the recommended tab its package beside the summons: the packages are sold
	// for real money and end unpaid, a summon paid with gold goes through.
	[Fact]
	public void PremiumAndRecommendedTabsListTheirPackagesAndTheirSummonSpendsGold() {
		session.Tap("InterfacePanel/Interface", "cashClickedBase", null, 2f);
		ShopDialog shop = session.Open<ShopDialog>();
		session.Send(shop, "premiumClicked");
		ShopItem premium = session.All<ShopItem>().Single();
		Assert.Equal("Premium Package", session.Text(premium, "nameLabel"));
		Assert.Equal("Rubies\nevery day", session.Text(premium, "bonusLabel"));
		int cash = ServerData.cash;
		session.Send(premium, "clicked");
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 0.5f);
		Assert.Contains("PopUp/toast(Clone) [label \"The purchase was not paid: no billing receipt.\"]", session.Screen());
		// The premium package, bought with the flag off, ends at the server's "no receipt" toast
		// with the rubies untouched.
		Assert.Equal(cash, ServerData.cash);

		session.Send(shop, "recommendClicked");
		ShopItem package = session.All<ShopItem>().Single();
		Assert.Equal("Recommended Package", session.Text(package, "nameLabel"));
		Assert.Equal("RECOMMEND1", package.transform.Find("Premium/PACKAGE").GetComponent<UISprite>().spriteName);
		int bought = IAPManager.iapManager.purchases.Count;
		ServerData.isRealPurchaseOn = true;
		try {
			session.Send(package, "clicked");
			session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 2f);
		} finally {
			ServerData.isRealPurchaseOn = false;
		}
		StorePurchase purchase = IAPManager.iapManager.purchases.Skip(bought).Single();
		Assert.Equal("recommend_1", purchase.productId);
		Assert.False(purchase.paid);
		// Both package attempts are measured against the one cash baseline from 532.
		Assert.Equal(cash, ServerData.cash);

		// The recommended tab lists summon offers beside its package. The gold one goes through
		// without billing and costs 5,000.
		ShopSummonItemButton summon = session.All<ShopSummonItemButton>().Single(o => session.Text(o, "LabelPanel/Title") == "Gold Summon");
		long gold = ServerData.gold;
		session.Send(summon, "clicked");
		Assert.Equal(gold - 5000, ServerData.gold);
		Assert.NotNull(session.Open<ShopRandomPickDialog>());
	}
}
