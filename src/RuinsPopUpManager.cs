/*
 * Shows the details of the ruins selected in RuinsManager and lets the player choose a duration
 * and act on it. init reads the level, the rewards and the adventure time from
 * parent.currentRuins, and the prices and the level cap from the parent, then sets the labels and
 * the button states; Awake must have cached the child widgets first. plus and minus move adHour
 * between 3, 6 and 10 hours and rescale the rewards shown. The button handlers check adtime and
 * hand the work back to the parent: advStartExe forwards to ruinsgoto, upgrade to upgrade,
 * cashcomplete to ruinsCashComplete.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using JsonFx.Json;
using EVNEREN;

public class RuinsPopUpManager : MonoBehaviour {
	private RuinsManager parent;
	private JToken result;

	private Transform labelPanel;
	private Transform buttonPanel;

	private UILabel upgradeTitleLabel;
	private UILabel upgradeLabel;
	private UILabel adHourLabel;
	private UILabel rewardLabel;
    private UILabel rewardLabel2;
    private UILabel rewardLabel3;
	private UILabel hammerLabel;

	private UISprite itemSprite;
    private UISprite itemSprite2;
    private UISprite itemSprite3;

	private UISlider upgradeSlider;

	private UILabel rubycostLabel;

    private UILabel rewardExpLabel;

	private GameObject startButton;
	private GameObject upgradeButton;
	private GameObject plusButton;
	private GameObject minusButton;
	private GameObject instantButton;

	/// <summary>
	/// Selected duration, stepped between 3, 6 and 10 by plus and minus; each value also picks the
	/// EXP multiplier (1, 1.5, 2) and the ruby price (cash3, cash6, cash10).
	/// </summary>
	public int adHour;
	private Color enabledColor = new Color(1, 1, 1, 1);
	/// <summary>
	/// Grey used to show a button as disabled; disabling also turns off its UIButtonMessage.
	/// </summary>
	private Color disabledColor = new Color(122.0f/255.0f, 122.0f/255.0f, 122.0f/255.0f, 1);
	private RuinsButtonManager currentRuins;
	/// <summary>
	/// Unit item built from the reply's selectunit entry, replaced on each init.
	/// </summary>
	private GameObject selectedUnit;

    /// <summary>
    /// Reads the selected ruins from parent.currentRuins rather than from result, which is only
    /// used for selectunit. With no selected ruins it only logs an error and changes nothing.
    /// </summary>
    public void init(RuinsManager parent, JToken result) {
		this.parent = parent;
		this.result = result;
		
		if (parent != null && parent.currentRuins != null) {
			currentRuins = parent.currentRuins;
			upgradeTitleLabel.text = currentRuins.nameStr;
			// Zero is written directly; other counts go through the comma formatter.
			if (parent.hammer == 0) {
				hammerLabel.text = "0";
			}
			else {
				hammerLabel.text = ServerData.getNumberFormatComma(parent.hammer);
			}
			// Level 3 shows "300M" and fills the slider to 0.6; level 5 and above fills it
			// completely.
			upgradeLabel.text = (currentRuins.level*100).ToString() + "M";
			float slider = currentRuins.level*0.2f;
			if (slider > 1) {
				slider = 1;
			}
			upgradeSlider.value = slider;


			// The duration resets to the ruins' stored value on every init; a value other than 3,
			// 6 or 10 keeps expRate at 1 and leaves the ruby label as it was.
			adHour = currentRuins.adhour;

			adHourLabel.text = currentRuins.adhour.ToString();

			float expRate = 1;

			if (adHour == 3) {
				expRate = 1f;
				rubycostLabel.text = parent.cash3.ToString();
			}
			else if (adHour == 6) {
				expRate = 1.5f;
				rubycostLabel.text = parent.cash6.ToString();

			}
			else if (adHour == 10) {
				expRate = 2f;
				rubycostLabel.text = parent.cash10.ToString();
			}

			// Casting truncates: rewardexp 150 at 6 hours shows 225 EXP, and rewardcount 5 at 1.5
			// shows 7. Rewards of type PICKAXE are shown unscaled.
			rewardExpLabel.text = (int)(currentRuins.rewardexp * expRate) + " EXP";

			if (currentRuins.rewardtype.CompareTo("PICKAXE") != 0) {
				rewardLabel.text = ((int)(currentRuins.rewardcount * expRate)).ToString();
			}
			else {
				rewardLabel.text = currentRuins.rewardcount.ToString();
			}
			itemSprite.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype);
			itemSprite.spriteName = currentRuins.rewardtype;

            CCLog.Log("currentRuins.rewardcount2 : " + currentRuins.rewardcount2);

            // The second and third rewards are optional; a null type hides its sprite and blanks
            // its label.
            if (currentRuins.rewardtype2 != null) {
                itemSprite2.gameObject.SetActive(true);
                if (currentRuins.rewardtype2.CompareTo("PICKAXE") != 0) {
                    rewardLabel2.text = ((int)(currentRuins.rewardcount2 * expRate)).ToString();
                } else {
                    rewardLabel2.text = currentRuins.rewardcount2.ToString();
                }
                itemSprite2.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype2);
                itemSprite2.spriteName = currentRuins.rewardtype2;
            } else {
                rewardLabel2.text = string.Empty;
                itemSprite2.gameObject.SetActive(false);
            }

            if (currentRuins.rewardtype3 != null) {
                itemSprite3.gameObject.SetActive(true);
                if (currentRuins.rewardtype3.CompareTo("PICKAXE") != 0) {
                    rewardLabel3.text = ((int)(currentRuins.rewardcount3 * expRate)).ToString();
                }
                else {
                    rewardLabel3.text = currentRuins.rewardcount3.ToString();
                }
                itemSprite3.atlas = ServerData.changeStringToAtlas(currentRuins.rewardtype3);
                itemSprite3.spriteName = currentRuins.rewardtype3;
            } else {
                rewardLabel3.text = string.Empty;
                itemSprite3.gameObject.SetActive(false);
            }

			// There are three button states. While adventuring (adtime above 0), instantButton
			// replaces start and upgrade, plus and minus are disabled. At or above MAXLEVEL only
			// upgrade is disabled. Otherwise every button is enabled.
			if (currentRuins.adtime > 0) { //冒険中
				startButton.SetActive(false);
				instantButton.SetActive(true);
				upgradeButton.transform.FindChild("Background").GetComponent<UISprite>().color = disabledColor;
				upgradeButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().color = disabledColor;
				upgradeButton.GetComponent<UIButtonMessage>().enabled = false;
				plusButton.transform.FindChild("Background").GetComponent<UISprite>().color = disabledColor;
				plusButton.GetComponent<UIButtonMessage>().enabled = false;
				minusButton.transform.FindChild("Background").GetComponent<UISprite>().color = disabledColor;
				minusButton.GetComponent<UIButtonMessage>().enabled = false;
			}
			else if (currentRuins.level >= parent.MAXLEVEL) { //レベル最大
				startButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				startButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().color = enabledColor;
				startButton.GetComponent<UIButtonMessage>().enabled = true;
				instantButton.SetActive(false);
				startButton.SetActive(true);
				upgradeButton.transform.FindChild("Background").GetComponent<UISprite>().color = disabledColor;
				upgradeButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().color = disabledColor;
				upgradeButton.GetComponent<UIButtonMessage>().enabled = false;
				plusButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				plusButton.GetComponent<UIButtonMessage>().enabled = true;
				minusButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				minusButton.GetComponent<UIButtonMessage>().enabled = true;
			}
			else {
				startButton.SetActive(true);
				instantButton.SetActive(false);
				startButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				startButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().color = enabledColor;
				startButton.GetComponent<UIButtonMessage>().enabled = true;
				upgradeButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				upgradeButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().color = enabledColor;
				upgradeButton.GetComponent<UIButtonMessage>().enabled = true;
				plusButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				plusButton.GetComponent<UIButtonMessage>().enabled = true;
				minusButton.transform.FindChild("Background").GetComponent<UISprite>().color = enabledColor;
				minusButton.GetComponent<UIButtonMessage>().enabled = true;
			}

			// Any earlier unit item is destroyed first, so at most one exists; a result without
			// selectunit removes it.
			if (result != null && result.Value<JToken>("selectunit") != null) {

				if (selectedUnit != null) {
					Destroy (selectedUnit);
					selectedUnit = null;
				}

				JToken unit = result.Value<JToken>("selectunit");

				selectedUnit = (GameObject)NGUITools.AddChild (gameObject, ResourceFactory.Load("prefabs/Ruins/ruinsSelectedUnitItem") as GameObject);
				selectedUnit.GetComponent<RuinsSelectedUnitItem> ().init (unit);
				selectedUnit.transform.localPosition = new Vector3 (-290.0f, 163.0f, 0);

			} else if (selectedUnit != null) {
				Destroy (selectedUnit);
				selectedUnit = null;
			}
		}
		else {
			CCLog.LogError("currentRuins is Null");
		}
	}

	private void advStart() {
        // Advances the tutorial step before opening the start dialog under DialogPanel, which
        // receives this popup.
        ServerData.nextTutorial("ruinsPopUpPrefab_start");

		GameObject obj = (GameObject)NGUITools.AddChild (GameObject.Find ("DialogPanel"), ResourceFactory.Load("prefabs/Ruins/ruinsStartPrefab") as GameObject);
		obj.GetComponent<RuinsStartManager>().init(this);
	}
	
	public void advStartExe(Int64 playerunit_id) {
		// Forwarded only when no adventure is running, using the duration currently chosen here.
		if (currentRuins.adtime < 1) {
			parent.ruinsgoto(adHour, playerunit_id);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute] 
	private void upgrade() {

		// Upgrade is offered only when not adventuring; at the level cap a localized toast is
		// shown instead.
		if (currentRuins.adtime < 1) {

			if (parent.MAXLEVEL > currentRuins.level) {
				parent.upgrade();
			} else{
				ServerData.showToast (Lang.getString ("CL00538", false), false);
			}
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute] 
	private void cashcomplete() {

		// Forwarded only while an adventure is running.
		if (currentRuins.adtime > 0) {
			parent.ruinsCashComplete();
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute] 
	private void plus() {
		// Steps 3 to 6 to 10; at 10 nothing changes. Every reward label is recomputed with the new
		// rate, e.g. rewardcount 4 moving to 10 hours shows 8.
		if (adHour < 10) {
			
			float expRate = 1;
			
			if (adHour == 3) {
				adHour = 6;
				expRate = 1.5f;
				
				rubycostLabel.text = parent.cash6.ToString();
			}
			else if (adHour == 6) {
				adHour = 10;
				expRate = 2f;
				
				rubycostLabel.text = parent.cash10.ToString();
			}
			
			adHourLabel.text = adHour.ToString();
			
			rewardExpLabel.text = (int)(currentRuins.rewardexp * expRate) + " EXP";

			if (currentRuins.rewardtype.CompareTo("PICKAXE") != 0) {
				rewardLabel.text = ((int)(currentRuins.rewardcount * expRate)).ToString();
			}
			else {
				rewardLabel.text = (currentRuins.rewardcount*1).ToString();
			}

            // Unlike init, an empty type is also skipped here, and a skipped label keeps what init
            // wrote.
            if (currentRuins.rewardtype2 != null && currentRuins.rewardtype2.Length > 0) {
                if (currentRuins.rewardtype2.CompareTo("PICKAXE") != 0) {
                    rewardLabel2.text = ((int)(currentRuins.rewardcount2 * expRate)).ToString();
                }
                else {
                    rewardLabel2.text = (currentRuins.rewardcount2*1).ToString();
                }
            }

            if (currentRuins.rewardtype3 != null && currentRuins.rewardtype3.Length > 0) {
                if (currentRuins.rewardtype3.CompareTo("PICKAXE") != 0) {
                    rewardLabel3.text = ((int)(currentRuins.rewardcount3 * expRate)).ToString();
                }
                else {
                    rewardLabel3.text = (currentRuins.rewardcount3*1).ToString();
                }
            }
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute] 
	private void minus() {
		// Mirror of plus: steps 10 to 6 to 3 and stops at 3, with the ruby price following cash6
		// and then cash3.
		if (adHour > 3) {

			float expRate = 1;
			
			if (adHour == 10) {
				adHour = 6;
				expRate = 1.5f;
				
				rubycostLabel.text = parent.cash6.ToString();
			}
			else if (adHour == 6) {
				adHour = 3;
				expRate = 1f;
				
				rubycostLabel.text = parent.cash3.ToString();
			}

			adHourLabel.text = adHour.ToString();

			// EXP is rescaled the same way as in plus, e.g. rewardexp 150 back at 3 hours shows
			// 150 EXP.
			rewardExpLabel.text = (int)(currentRuins.rewardexp * expRate) + " EXP";
			
			if (currentRuins.rewardtype.CompareTo("PICKAXE") != 0) {
				rewardLabel.text = ((int)(currentRuins.rewardcount * expRate)).ToString();
			}
			else {
				rewardLabel.text = (currentRuins.rewardcount*1).ToString();
			}

            if (currentRuins.rewardtype2 != null && currentRuins.rewardtype2.Length > 0) {
                if (currentRuins.rewardtype2.CompareTo("PICKAXE") != 0) {
                    rewardLabel2.text = ((int)(currentRuins.rewardcount2 * expRate)).ToString();
                }
                else {
                    rewardLabel2.text = (currentRuins.rewardcount2*1).ToString();
                }
            }
            if (currentRuins.rewardtype3 != null && currentRuins.rewardtype3.Length > 0) {
                if (currentRuins.rewardtype3.CompareTo("PICKAXE") != 0) {
                    rewardLabel3.text = ((int)(currentRuins.rewardcount3 * expRate)).ToString();
                }
                else {
                    rewardLabel3.text = (currentRuins.rewardcount3*1).ToString();
                }
            }
		}
	}

	void Awake () {
        // Caches labels, sprites and buttons by child name for init and the handlers;
        // rubycostLabel sits under instantButton rather than labelPanel.
        labelPanel = this.transform.FindChild ("labelPanel");
		buttonPanel = this.transform.FindChild ("buttonPanel");
		
		upgradeTitleLabel = labelPanel.FindChild ("upgradeTitleLabel").GetComponent<UILabel> ();
		upgradeLabel = labelPanel.FindChild ("upgradeLabel").GetComponent<UILabel>();
		adHourLabel = labelPanel.FindChild ("adHourLabel").GetComponent<UILabel>();
		rewardLabel = labelPanel.FindChild ("rewardLabel").GetComponent<UILabel>();
        rewardLabel2 = labelPanel.FindChild ("rewardLabel2").GetComponent<UILabel>();
        rewardLabel3 = labelPanel.FindChild ("rewardLabel3").GetComponent<UILabel>();

		hammerLabel = labelPanel.FindChild ("hammerLabel").GetComponent<UILabel> ();

		itemSprite = labelPanel.FindChild ("itemSprite").GetComponent<UISprite> ();
        itemSprite2 = labelPanel.FindChild ("itemSprite2").GetComponent<UISprite> ();
        itemSprite3 = labelPanel.FindChild ("itemSprite3").GetComponent<UISprite> ();

		upgradeSlider = labelPanel.FindChild ("upgradeSlider").GetComponent<UISlider> ();
		rewardExpLabel = labelPanel.FindChild ("rewardExpLabel").GetComponent<UILabel> ();

		startButton = buttonPanel.FindChild ("startButton").gameObject;
		instantButton = buttonPanel.FindChild ("instantButton").gameObject;
		rubycostLabel = instantButton.transform.FindChild ("rubycostLabel").GetComponent<UILabel> ();

		upgradeButton = buttonPanel.FindChild ("upgradeButton").gameObject;
		plusButton = buttonPanel.FindChild ("plusButton").gameObject;
		minusButton = buttonPanel.FindChild ("minusButton").gameObject;
	}
}
