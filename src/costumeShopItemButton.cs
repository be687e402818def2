/*
 * Shows one costume in the shop list. Awake caches the child widgets. init binds a costumeModel
 * and its costumeDetailDialog, finds the player's grade for the costume's unit to look up base
 * stats, fills the sprite, labels and price, then hides all state buttons. setStateButton shows
 * the buy or sale-ended button; buy checks currency and opens a confirm dialog, and clicked asks
 * the dialog to draw and select this entry. init must run before the other public and click
 * methods, since they read model and costumeDetailDlg.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections;
using EVNEREN;
using System;

[Skip]
public class costumeShopItemButton : MonoBehaviour {
	public costumeModel model;
	public costumeDetailDialog costumeDetailDlg {get; set;}
	public UnitBaseStatModel stat {get; set;}
	public UnitCommonModel common;

	private costumeDetailDialog._unitCostumeList unitCostumeList;

	UISprite unitSprite;
	UILabel nameLabel;
	UILabel titleLabel;
	GameObject SelectSprite;

	GameObject ButtonPanel;
	GameObject BuyButton;
	GameObject HasButton;
	GameObject SaleEndButton;
	UILabel saleEndLabel;
	GameObject StatsPanel;
	UILabel BuyButton_CostLabel;
	UISprite BuyButton_IconSprite;

	int price;
	string priceType;
	public int ItemButtonidx;
	public string costume_id;
	string charNickname;

	void Awake(){
		nameLabel = this.transform.FindChild ("LabelPanel").FindChild ("nameLabel").GetComponent<UILabel> ();
		titleLabel = this.transform.FindChild ("LabelPanel/TitleLabel").GetComponent<UILabel>();
		unitSprite = this.transform.FindChild ("ItemPanel").FindChild ("UnitSprite").GetComponent<UISprite> ();

		ButtonPanel = this.transform.FindChild ("ButtonPanel").gameObject;
		BuyButton = ButtonPanel.transform.FindChild ("BuyButton").gameObject;
		HasButton = ButtonPanel.transform.FindChild ("HasButton").gameObject;
		SaleEndButton = ButtonPanel.transform.FindChild ("SaleEndButton").gameObject;
		saleEndLabel = ButtonPanel.transform.FindChild ("SaleEndButton/Label").GetComponent<UILabel> ();
		BuyButton_CostLabel = BuyButton.transform.FindChild ("CostLabel").GetComponent<UILabel> ();
		BuyButton_IconSprite = BuyButton.transform.FindChild ("IconSprite").GetComponent<UISprite> ();

		this.SelectSprite = this.transform.FindChild ("SelectSprite").gameObject;

		this.StatsPanel = this.transform.FindChild ("StatsPanel").gameObject;
	}

	public void init( costumeModel model, costumeDetailDialog dlg, int idx)
	{
		costumeDetailDlg = dlg;
		this.model = model;
		ItemButtonidx = idx;

		// Grade 6 is used when the player owns no unit whose unit_id matches, and the first match
		// wins. For example, unit_id "u1" owned at grade 3 gives key "u13"; if it is not owned,
		// the key is "u16".
		int tempIdx = 6;
		for (int i = 0; i < ServerData.playerUnitList.size; i++) {
			playerUnit tempUnit = ServerData.playerUnitList [i];
			if (tempUnit != null && tempUnit.unit_id != null
			    && tempUnit.unit_id.CompareTo (model.unit_id) == 0) {
				tempIdx = tempUnit.grade;
				break;
			}
		}
			string key = model.unit_id + tempIdx;
			this.unitSprite.spriteName = model.costume_id;
			// StatsPanel is only ever switched on here and never off, so it shows once any stat is
			// positive.
			if ( model.attack_power > 0
				|| model.attack > 0
				|| model.hp > 0
				|| model.mDef > 0
				|| model.pDef > 0
				|| model.mana > 0
				|| model.manaRegen > 0
				|| model.evade > 0
				|| model.attackSpeed > 0f
				)
			{
				this.StatsPanel.SetActive (true);
			}
            this.costume_id = model.costume_id;
			price = model.cos_price;
			priceType = model.cos_pricetype;
			BuyButton_IconSprite.spriteName = priceType;
			BuyButton_CostLabel.text = ""+price;

			// The unit's base stats come from a hash keyed by unit_id plus grade. Both name lines
			// below read stat.unitName, so a key missing from the hash leaves stat unusable for
			// them.
			this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [key];
			if (!string.IsNullOrEmpty (model.nick_name)) {
				// The display name is the localized costume nickname when nick_name is set,
				// otherwise the unit's own nickname, followed by a space and the unit name.
				this.charNickname = Lang.getString (model.nick_name, false) + " " + stat.unitName;
			} else {
				this.charNickname = stat.unitnickname + " " + stat.unitName;
			}
			this.nameLabel.text = charNickname;
			this.titleLabel.text = !string.IsNullOrEmpty (model.shopName) ? Lang.getString (model.shopName, false) : stat.unitnickname;

		buttonSetting ();
	}

	/// <summary>
	/// All three buttons are hidden first. Only wait shows BuyButton and only finish shows
	/// SaleEndButton; every other state leaves all three hidden, and HasButton is never shown here.
	/// </summary>
	public void setStateButton (ServerData._costumeState state) {
		buttonSetting ();

		switch (state) {
		case ServerData._costumeState.wait:	// 미보유 상태
			BuyButton.SetActive (true);
			break;
		case ServerData._costumeState.finish:	// 판매 종료 상태
			SaleEndButton.SetActive (true);
			StartCoroutine (delaysetLabel ());
			break;
		}
	}
	/// <summary>
	/// yield return null resumes on the next frame, so the sale-ended text is written one frame
	/// after SaleEndButton is activated.
	/// </summary>
	IEnumerator delaysetLabel()
	{
		yield return null;

		this.saleEndLabel.text = Lang.getString("CL02941", false);

	}

	public void selectCheck (bool b) {
		this.SelectSprite.SetActive (b);
	}

	void buttonSetting () {
		this.BuyButton.SetActive (false);
		this.HasButton.SetActive (false);
		this.SaleEndButton.SetActive (false);
	}

	[SkipRename]
	void requestbuy()
	{
		costumeDetailDlg.requestCostumeBuy (costume_id);
	}

	[SkipRename]
	void rubyPurchase()
	{
		ServerData.townmanager.info.cashClickedBase();
	}

	[SkipRename]
	void buy(){
		// Only the exact price type "gold" is checked against ServerData.gold; any other type is
		// checked against cash. For example, a 500-gold price with 300 gold takes the else branch.
		if ((priceType == "gold" ? ServerData.gold : ServerData.cash) >= price)
		{
			string name = Lang.getString(model.shopName, false);
			string text = LangFormatString.formatString(Lang.getString("CL00587",false), name);

			// The confirm dialog gets this object and the name requestbuy, the method here that
			// forwards costume_id to costumeDetailDlg.requestCostumeBuy.
			ServerData.consumeDialog(this.gameObject, "requestbuy", Lang.getString("CL01115",false), model.cos_pricetype, model.cos_price.ToString(), text, Lang.getString("CL00588",false));
		}else{
			// When the player cannot afford it, the prompt targets the detail dialog with
			// goldClicked or OnClickRuby, and the text keys are picked to match the same price
			// type.
			ServerData.ShopConfirmDialog( costumeDetailDlg.gameObject, priceType == "gold" ? "goldClicked" : "OnClickRuby", Lang.getString(priceType == "gold" ? "CL00590" : "CL01475", false), Lang.getString(priceType == "gold" ? "CL00591" : "CL00499", false) );

		}
	}

	[SkipRename]
	void clicked(){
		// charNickname is only set by init, so clicking before init passes null.
		costumeDetailDlg.unitDraw (model.costume_id, charNickname, model.cos_story);
		costumeDetailDlg.selectButton (ItemButtonidx);


	}
}
