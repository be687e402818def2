/*
 * Popup that previews a ruin's next upgrade level and triggers the upgrade. Awake caches the child
 * labels, sprites, arrows and sliders by name, and init then fills them from the owning
 * RuinsManager and the chosen ruin. Non-PICKAXE reward counts are scaled by a rate picked from the
 * parent's ad hour. Start plays the opening scale-up, and upgrade hands off to the parent's
 * upgradeExe before destroying the popup, just as close does.
 */
using UnityEngine;
using EVNEREN;

public class RuinsUpgradeManager : MonoBehaviour {
	private RuinsManager parent;
	private Transform mainBg;
	private Transform labelPanel;
	private UILabel rewardLabel1;
	private UILabel rewardLabel2;
	private UILabel rewardLabel3;
	private UILabel upgradeValueLabel;
	private UISprite rewardSprite1;
	private UISprite rewardSprite2;
	private UISprite rewardSprite3;
	private UILabel rewardPlusLabel1;
	private UILabel rewardPlusLabel2;
	private UILabel rewardPlusLabel3;
	private UILabel levelLabel;
	private UILabel nextLevelLabel;
	private UISlider gageBar;
	private UISlider nextGageBar;
	private GameObject arrow2;
	private GameObject arrow3;

	/// <summary>
	/// Must run after Awake, since every field written here is cached there; parent is kept so
	/// upgrade can call back into it.
	/// </summary>
	public void init(RuinsManager parent, RuinsButtonManager currentRuins){
		this.parent = parent;
		int adHour = parent.popUpManager.adHour;
		// Only ad hours 3, 6 and 10 are mapped (to 1, 1.5 and 2); any other value keeps the
		// default rate of 1.
		float rate = 1;
		if(adHour == 3){
			rate = 1f;
		}else if(adHour == 6){
			rate = 1.5f;
		}else if(adHour == 10){
			rate = 2f;
		}

		int nextLabelNumber = 0;
		// Each side is truncated to int before subtracting, e.g. rewardcount 3 and nextrewardcount
		// 5 at rate 1.5 give 7 - 4 = 3. PICKAXE counts are never scaled.
		if(!currentRuins.rewardtype.Equals("PICKAXE")){
			rewardLabel1.text = string.Format("{0:#,###}", (int)(currentRuins.nextrewardcount * rate));
			nextLabelNumber = (int)(currentRuins.nextrewardcount * rate) - (int)(currentRuins.rewardcount * rate);
		}else{
			rewardLabel1.text = string.Format("{0:#,###}", currentRuins.nextrewardcount*1);
			nextLabelNumber = currentRuins.nextrewardcount*1 - currentRuins.rewardcount*1;
		}
		// The "#,###" format prints nothing for a zero value, which is why slots 2 and 3 below
		// write "0" explicitly when there is no gain.
		rewardPlusLabel1.text = string.Format("{0:#,###}", nextLabelNumber);

		rewardSprite1.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype);
		rewardSprite1.spriteName = currentRuins.rewardtype;

		// A null or empty second reward type hides the whole slot and blanks its labels, so values
		// from an earlier init are not left showing.
		if(currentRuins.rewardtype2 != null && currentRuins.rewardtype2.Length > 0){
			rewardSprite2.gameObject.SetActive(true);
			
			if(!currentRuins.rewardtype2.Equals("PICKAXE")){
				rewardLabel2.text = string.Format("{0:#,###}", (int)(currentRuins.nextrewardcount2 * rate));
				nextLabelNumber = (int)(currentRuins.nextrewardcount2 * rate) - (int)(currentRuins.rewardcount2 * rate);
			}else{
				rewardLabel2.text = string.Format("{0:#,###}", currentRuins.nextrewardcount2 * 1);
				nextLabelNumber = currentRuins.nextrewardcount2*1 - currentRuins.rewardcount2*1;
			}
			// No gain means no arrow; any nonzero difference shows the arrow and the formatted
			// amount.
			if (nextLabelNumber==0){
				rewardPlusLabel2.text = "0";
				arrow2.gameObject.SetActive(false);
			}else{
				rewardPlusLabel2.text = string.Format("{0:#,###}", nextLabelNumber);
				arrow2.gameObject.SetActive(true);
			}

			rewardSprite2.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype2);
			rewardSprite2.spriteName = currentRuins.rewardtype2;
		}else{
			rewardSprite2.gameObject.SetActive(false);
			rewardLabel2.text = string.Empty;
			rewardPlusLabel2.text = string.Empty;
			arrow2.gameObject.SetActive(false);
		}
		
		if(currentRuins.rewardtype3 != null && currentRuins.rewardtype3.Length > 0){
			rewardSprite3.gameObject.SetActive(true);

			if(!currentRuins.rewardtype3.Equals("PICKAXE")){
				rewardLabel3.text = string.Format("{0:#,###}", (int)(currentRuins.nextrewardcount3 * rate));
				nextLabelNumber = (int)(currentRuins.nextrewardcount3 * rate) - (int)(currentRuins.rewardcount3 * rate);
			}else{
				rewardLabel3.text = string.Format("{0:#,###}", currentRuins.nextrewardcount3 * 1);
				nextLabelNumber = currentRuins.nextrewardcount3*1 - currentRuins.rewardcount3*1;
			}
			if (nextLabelNumber==0){
				rewardPlusLabel3.text = "0";
				arrow3.gameObject.SetActive(false);
			}else{
				rewardPlusLabel3.text = string.Format("{0:#,###}", nextLabelNumber);
				arrow3.gameObject.SetActive(true);
			}
			rewardSprite3.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype3);
			rewardSprite3.spriteName = currentRuins.rewardtype3;
		}else{
			rewardSprite3.gameObject.SetActive(false);
			rewardLabel3.text = string.Empty;
			rewardPlusLabel3.text = string.Empty;
			arrow3.gameObject.SetActive(false);
		}

		// Level is shown in hundreds with an M suffix, e.g. level 3 reads "300M" and the next
		// label "400M"; at MAXLEVEL both labels show the same value.
		levelLabel.text = (currentRuins.level*100)+"M";
		if(currentRuins.level < parent.MAXLEVEL){
			nextLevelLabel.text = ((currentRuins.level+1)*100)+"M";
		}else{
			nextLevelLabel.text = (currentRuins.level*100)+"M";
		}

		// The float cast avoids integer division, e.g. level 4 of MAXLEVEL 10 gives 0.4 here and
		// 0.5 for the next-level bar.
		gageBar.value = currentRuins.level/(float)parent.MAXLEVEL;
		nextGageBar.value = (float)(currentRuins.level+1)/(float)parent.MAXLEVEL;
		upgradeValueLabel.text = ServerData.getNumberFormatComma(currentRuins.upgradeprice);
	}

	void Start(){
		// Starts nearly invisible so scaleUpDialog can grow the dialog from this size.
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	/// <summary>
	/// The popup is closed right after the parent starts the upgrade.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void upgrade(){
		parent.upgradeExe();
		close();
	}

	[Beebyte.Obfuscator.SkipRename]
	void close(){
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Looks children up by fixed names; a missing child makes FindChild return null and the
	/// chained call below throws.
	/// </summary>
	void Awake(){
		mainBg = transform.FindChild("mainBg");
		labelPanel = transform.FindChild ("labelPanel");

		arrow2 = mainBg.FindChild("arrow2").gameObject;
		arrow3 = mainBg.FindChild("arrow3").gameObject; 

		rewardLabel1 = labelPanel.FindChild("rewardLabel1").GetComponent<UILabel>();
		rewardLabel2 = labelPanel.FindChild("rewardLabel2").GetComponent<UILabel>();
		rewardLabel3 = labelPanel.FindChild("rewardLabel3").GetComponent<UILabel>();

		rewardPlusLabel1 = labelPanel.FindChild("rewardPlusLabel1").GetComponent<UILabel>();
		rewardPlusLabel2 = labelPanel.FindChild("rewardPlusLabel2").GetComponent<UILabel>();
		rewardPlusLabel3 = labelPanel.FindChild("rewardPlusLabel3").GetComponent<UILabel>();

		upgradeValueLabel = labelPanel.FindChild("upgradeValueLabel").GetComponent<UILabel>();
		
		rewardSprite1 = labelPanel.FindChild("rewardSprite1").GetComponent<UISprite>();
		rewardSprite2 = labelPanel.FindChild("rewardSprite2").GetComponent<UISprite>();
		rewardSprite3 = labelPanel.FindChild("rewardSprite3").GetComponent<UISprite>();

		levelLabel = labelPanel.FindChild("levelLabel").GetComponent<UILabel>();
		nextLevelLabel = labelPanel.FindChild("nextLevelLabel").GetComponent<UILabel>();
		gageBar = transform.FindChild("gageBar").GetComponent<UISlider>();
		nextGageBar = transform.FindChild("nextGageBar").GetComponent<UISlider>();
	}
}
