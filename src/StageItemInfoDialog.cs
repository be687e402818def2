/*
 * Fills an item detail popup from a BaseItemModel: name, icon, a six-star grade row and a
 * multi-line list of stat bonuses; the popup destroys itself on close. Awake caches every child
 * widget by fixed path, so the prefab must contain those children and init must run after Awake.
 * init then writes the sprites and builds the stat text in one pass with a StringBuilder.
 */
using UnityEngine;
using System.Text;
using EVNEREN;
 
public class StageItemInfoDialog : MonoBehaviour {
	
	/// <summary>
	/// Parent transforms looked up once in Awake and used only to find the name label and sprites
	/// beneath them.
	/// </summary>
	private Transform labelPanelTrans;
	private Transform spritePanelTrans;
	
	private UIPanel gridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	
	private UILabel nameLabel;
	private UILabel infoLabel;
	
	private UISprite itemSprite;
	
	private UISprite starSprite1;
	private UISprite starSprite2;
	private UISprite starSprite3;
	private UISprite starSprite4;
	private UISprite starSprite5;
	private UISprite starSprite6;
	
	// Use this for initialization
	void Awake(){
		labelPanelTrans = transform.FindChild("LabelPanel");
		spritePanelTrans = transform.FindChild("SpritePanel");
		
		gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		
		nameLabel = labelPanelTrans.FindChild("Name").GetComponent<UILabel>();
		// The stat text label sits under the grid object rather than under the label panel.
		infoLabel = gridObject.transform.FindChild("LabelButton").GetComponent<UILabel>();
				
		itemSprite = spritePanelTrans.FindChild("ItemSprite").GetComponent<UISprite>();
		starSprite1 = spritePanelTrans.FindChild("Star1").GetComponent<UISprite>();
		starSprite2 = spritePanelTrans.FindChild("Star2").GetComponent<UISprite>();
		starSprite3 = spritePanelTrans.FindChild("Star3").GetComponent<UISprite>();
		starSprite4 = spritePanelTrans.FindChild("Star4").GetComponent<UISprite>();
		starSprite5 = spritePanelTrans.FindChild("Star5").GetComponent<UISprite>();
		starSprite6 = spritePanelTrans.FindChild("Star6").GetComponent<UISprite>();
	}
	
	/// <summary>
	/// Every field of item is read without a null check, so item must be non-null.
	/// </summary>
	public void init(BaseItemModel item){
		nameLabel.text = item.itemName;
		itemSprite.spriteName = item.itemId;
		
		// Grade N lights the first N stars and blacks out the rest; for example, grade 3 gives
		// Star1 to Star3 star_light and Star4 to Star6 star_black.
		if(item.grade == 1){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_black";
			starSprite3.spriteName = "star_black";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}else if(item.grade == 2){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_black";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}else if(item.grade == 3){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}else if(item.grade == 4){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}else if(item.grade == 5){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_light";
			starSprite6.spriteName = "star_black";
		}else if(item.grade == 6){
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_light";
			starSprite6.spriteName = "star_light";
		}else{
			starSprite1.spriteName = "star_black";
			starSprite2.spriteName = "star_black";
			starSprite3.spriteName = "star_black";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";;
		}

		// Each stat below follows the same rule. A zero value is skipped. Otherwise the code
		// appends a localized label, a space, an optional sign and the value, then a newline, so
		// the order of these blocks is the display order.
		StringBuilder strBuilder = new StringBuilder();
		
		if(item.baseMaxHp != 0){
			strBuilder.Append(Lang.getString("CL00077"));
			strBuilder.Append(" ");
			// Only positive values get an explicit plus; a negative number already prints with its
			// minus sign, so -20 appears as the label followed by -20.
			if(item.baseMaxHp > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.baseMaxHp);
			strBuilder.Append("\n");
		}

		if(item.baseAtk != 0){
			strBuilder.Append(Lang.getString("CL00078"));
			strBuilder.Append(" ");
			if(item.baseAtk > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.baseAtk);
			strBuilder.Append("\n");
		}

		if(item.basePDef != 0){
			strBuilder.Append(Lang.getString("CL00079"));
			strBuilder.Append(" ");
			if(item.basePDef > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.basePDef);
			strBuilder.Append("\n");
		}

		if(item.baseMDef != 0){
			strBuilder.Append(Lang.getString("CL00080"));
			strBuilder.Append(" ");
			if(item.baseMDef > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.baseMDef);
			strBuilder.Append("\n");
		}
		
		if(item.maxMana != 0){
			strBuilder.Append(Lang.getString("CL00081"));
			strBuilder.Append(" ");
			if(item.maxMana > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.maxMana);
			strBuilder.Append("\n");
		}
		
		if(item.criRate != 0){
			strBuilder.Append(Lang.getString("CL00082"));
			strBuilder.Append(" ");
			if(item.criRate > 0){
				strBuilder.Append("+");
			}
			// Rate stats stored as fractions are multiplied by 100 and suffixed with %, so 0.25 is
			// shown as +25%.
			strBuilder.Append(item.criRate * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}

		if(item.criDamRate != 0){
			strBuilder.Append(Lang.getString("CL00083"));
			strBuilder.Append(" ");
			if(item.criDamRate > 0){
				strBuilder.Append("+");
			}
			// Unlike criRate, this value is appended as stored, with no scaling and no percent
			// sign.
			strBuilder.Append(item.criDamRate);
			strBuilder.Append("\n");
		}

		
		if(item.hitRate != 0){
			strBuilder.Append(Lang.getString("CL00084"));
			strBuilder.Append(" ");
			if(item.hitRate > 0){
				strBuilder.Append("+");
			}
			// hitRate is printed as stored, while evadeRate below is scaled to a percent.
			strBuilder.Append(item.hitRate);
			strBuilder.Append("\n");
		}

		
		if(item.evadeRate != 0){
			strBuilder.Append(Lang.getString("CL00085"));
			strBuilder.Append(" ");
			if(item.evadeRate > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.evadeRate * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}
		
		if(item.ignoreRate != 0){
			strBuilder.Append(Lang.getString("CL00086"));
			strBuilder.Append(" ");
			if(item.ignoreRate > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.ignoreRate);
			strBuilder.Append("\n");
		}

		
		if(item.weakRate != 0){
			strBuilder.Append(Lang.getString("CL00087"));
			strBuilder.Append(" ");
			if(item.weakRate > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.weakRate * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}

		
		if(item.dotRegist != 0){
			strBuilder.Append(Lang.getString("CL00088"));
			strBuilder.Append(" ");
			if(item.dotRegist > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.dotRegist);
			strBuilder.Append("\n");
		}
		
		if(item.stunRegist  != 0){
			strBuilder.Append(Lang.getString("CL00089"));
			strBuilder.Append(" ");
			if(item.stunRegist > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.stunRegist);
			strBuilder.Append("\n");
		}

		if(item.registIgnore != 0){
			strBuilder.Append(Lang.getString("CL00090"));
			strBuilder.Append(" ");
			if(item.registIgnore > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.registIgnore);
			strBuilder.Append("\n");
		}
		
		if(item.pierceRegist != 0){
			strBuilder.Append(Lang.getString("CL00091"));
			strBuilder.Append(" ");
			if(item.pierceRegist > 0){
				strBuilder.Append("+");
			}
			// pierceRegist is scaled to a percent, like atkSpeed below, while the neighbouring
			// dotRegist, stunRegist and registIgnore print raw.
			strBuilder.Append(item.pierceRegist * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}

		if(item.atkSpeed != 0){
			strBuilder.Append(Lang.getString("CL00092"));
			strBuilder.Append(" ");
			if(item.atkSpeed > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.atkSpeed * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}

		if(item.maxAtk != 0){
			strBuilder.Append(Lang.getString("CL00093"));
			strBuilder.Append(" ");
			if(item.maxAtk > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.maxAtk);
			strBuilder.Append("\n");
		}

		if(item.minAtk != 0){
			strBuilder.Append(Lang.getString("CL00094"));
			strBuilder.Append(" ");
			if(item.minAtk > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.minAtk);
			strBuilder.Append("\n");
		}

		if(item.vamp != 0){
			strBuilder.Append(Lang.getString("CL00095"));
			strBuilder.Append(" ");
			if(item.vamp > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.vamp * 100);
			strBuilder.Append("%");
			strBuilder.Append("\n");
		}

		if(item.hpGen != 0){
			strBuilder.Append(Lang.getString("CL00096"));
			strBuilder.Append(" ");
			if(item.hpGen > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.hpGen);
			strBuilder.Append("\n");
		}

		if(item.manaGen != 0){
			strBuilder.Append(Lang.getString("CL00097"));
			strBuilder.Append(" ");
			if(item.manaGen > 0){
				strBuilder.Append("+");
			}
			strBuilder.Append(item.manaGen);
			strBuilder.Append("\n");
		}
		
		// TrimEnd drops the final newline; if every stat is zero, the label becomes an empty
		// string.
		infoLabel.text = strBuilder.ToString().TrimEnd();
	}
		
	[Beebyte.Obfuscator.SkipRename]
	void close(){
		// Destroys the popup's root object along with all of its children.
		Destroy(gameObject);
	}
	
}
