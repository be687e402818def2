/*
 * Shows one zodiac entry from a JSON token as a list row with its icon, localized name, per-colour
 * slot counts, price and one of three buttons: equip, buy or hold. Awake caches the child widgets
 * by path, so init must run after it. init fills those widgets and picks the visible button by
 * comparing the token with the unit's current zodiac. The equip and buy handlers hand the token's
 * id, a cost and the localized name to the ZodiacManager.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ZodiacListItemButton : MonoBehaviour
{
    ZodiacManager zodiacManager;

    GameObject equipButton;
    GameObject buyButton;
    GameObject holdButton;
    UILabel equipLabel;
    UILabel buyLabel;
    UILabel holdLabel;

    JToken token;

    UISprite zodiacSprite;
    UILabel zodiacLabel;
    UILabel redLabel;
    UILabel blueLabel;
    UILabel yellowLabel;
    UILabel redValueLabel;
    UILabel blueValueLabel;
    UILabel yellowValueLabel;
    UILabel priceLabel;
    UISprite priceSprite;

    UnitCommonModel model;

    /// <summary>
    /// Counters filled by checkTypeCount from the fourteen slot values during init.
    /// </summary>
    int redCount = 0;
    int blueCount = 0;
    int yellowCount = 0;
    int specialCount = 0;

    string priceType;
    int price;
    bool isPurchase;
    /// <summary>
    /// model may be null, in which case the held branch can never be chosen. The token must supply
    /// price, priceType, purchase, zodiacId, name and slot1 to slot14.
    /// </summary>
    public void init(ZodiacManager zodiacManager , JToken token , UnitCommonModel model)
    {
        this.model = model;
        this.zodiacManager = zodiacManager;
        
        this.token = token;
        price = token.Value<int>("price");
        priceType = token.Value<string>("priceType");
        // The price type string also serves as the sprite name of the currency icon.
        priceSprite.spriteName = priceType;
        isPurchase = token.Value<bool>("purchase");
        string zodiacId = token.Value<string>("zodiacId");
        
        // The icon sprite name is built from the id, e.g. zodiacId "7" gives "ZODIAC7".
        zodiacSprite.spriteName = "ZODIAC" + zodiacId;
        zodiacLabel.text = Lang.getString(token.Value<string>("name"));
        // Each slot value "1" to "4" adds one to a colour counter. With slots "1","1","2","3" and
        // the rest "4", the labels show red 2, blue 1 and yellow 1.
        checkTypeCount(token.Value<string>("slot1"));
        checkTypeCount(token.Value<string>("slot2"));
        checkTypeCount(token.Value<string>("slot3"));
        checkTypeCount(token.Value<string>("slot4"));
        checkTypeCount(token.Value<string>("slot5"));
        checkTypeCount(token.Value<string>("slot6"));
        checkTypeCount(token.Value<string>("slot7"));
        checkTypeCount(token.Value<string>("slot8"));
        checkTypeCount(token.Value<string>("slot9"));
        checkTypeCount(token.Value<string>("slot10"));
        checkTypeCount(token.Value<string>("slot11"));
        checkTypeCount(token.Value<string>("slot12"));
        checkTypeCount(token.Value<string>("slot13"));
        checkTypeCount(token.Value<string>("slot14"));
        
        redLabel.text = Lang.getString("CL02555") + " : ";
        blueLabel.text = Lang.getString("CL02556") + " : ";
        yellowLabel.text = Lang.getString("CL02557") + " : ";

        redValueLabel.text = redCount.ToString();
        blueValueLabel.text = blueCount.ToString();
        yellowValueLabel.text = yellowCount.ToString();
        priceLabel.text = ServerData.getNumberFormatComma(price);



        CCLog.Log("this zodiac is : " + zodiacId + ", equiped zodiac is : " + (model != null ? model.zodiacId : null));
        // The check runs in order: the currently equipped zodiac shows only Hold, an owned one
        // shows only Equip, and anything else shows only Buy. The comparison is an exact string
        // match.
        if (model != null && model.zodiacId != null && model.zodiacId.Equals(zodiacId))
        {
            //장착버튼 비활성화

            equipButton.SetActive(false);
            buyButton.SetActive(false);
            holdButton.SetActive(true);
            
        }
        else if (isPurchase)
        {
            //장착 버튼 활성화
            equipButton.SetActive(true);
            buyButton.SetActive(false);
            holdButton.SetActive(false);
        }
        else
        {
            //구매 버튼 활성화
            equipButton.SetActive(false);
            buyButton.SetActive(true);
            holdButton.SetActive(false);
        }

        // The equip and hold captions are written a frame later rather than here.
        StartCoroutine(delaysetlabel());
        
    }

    IEnumerator delaysetlabel()
    {
        // Waits one frame before writing the captions.
        yield return null;
        equipLabel.text = Lang.getString("CL02372");
        holdLabel.text = Lang.getString("CL00259");

    }


	[Beebyte.Obfuscator.SkipRename] 
	void equip()
    {
        // The gold cost is the token's change price plus the release price of all the unit's
        // runes. For example, 500 plus 1200 gives 1700.
        int changePrice = token.Value<int>("changePrice");
        int releasePrice = zodiacManager.calculateUnitAllRuneReleasePrice(model);
        releasePrice += changePrice;

        zodiacManager.zodiacChange(token.Value<string>("zodiacId"), "gold", releasePrice, Lang.getString(token.Value<string>("name")));
    }

	[Beebyte.Obfuscator.SkipRename] 
	void buy()
    {
        // Reuses the price and price type read in init, so init must have run first.
        zodiacManager.zodiacPurchase(token.Value<string>("zodiacId"), price, priceType, Lang.getString(token.Value<string>("name")));
    }

    void checkTypeCount(string type)
    {
        

        // A null or unknown slot value matches no case and changes no counter.
        switch (type) {
            case "1":
                redCount++;
                break;
            case "2":
                blueCount++;
                break;
            case "3":
                yellowCount++;
                break;
            case "4":
                specialCount++;
                break;
        }
    }

    void Awake()
    {
        // Transform.FindChild returns null for a missing path, so any absent child makes Awake
        // throw here.
        equipButton = transform.FindChild("ButtonPanel/EquipButton").gameObject;
        buyButton = transform.FindChild("ButtonPanel/BuyButton").gameObject;
        holdButton = transform.FindChild("ButtonPanel/HoldButton").gameObject;
        equipLabel = transform.FindChild("ButtonPanel/EquipButton/label").GetComponent<UILabel>();
        buyLabel = transform.FindChild("ButtonPanel/BuyButton/label").GetComponent<UILabel>();
        holdLabel = transform.FindChild("ButtonPanel/HoldButton/label").GetComponent<UILabel>();

        zodiacSprite = transform.FindChild("SpriteBG/ZodiacIcon").GetComponent<UISprite>();
        zodiacLabel = transform.FindChild("LabelPanel/ZodiacLabel").GetComponent<UILabel>();
        redLabel = transform.FindChild("LabelPanel/redLabel").GetComponent<UILabel>();
        blueLabel = transform.FindChild("LabelPanel/blueLabel").GetComponent<UILabel>();
        yellowLabel = transform.FindChild("LabelPanel/yellowLabel").GetComponent<UILabel>();
        redValueLabel = transform.FindChild("LabelPanel/redValueLabel").GetComponent<UILabel>();
        blueValueLabel = transform.FindChild("LabelPanel/blueValueLabel").GetComponent<UILabel>();
        yellowValueLabel = transform.FindChild("LabelPanel/yellowValueLabel").GetComponent<UILabel>();
        // The price is written into the Buy button's label, the same object buyLabel holds.
        priceLabel = transform.FindChild("ButtonPanel/BuyButton/label").GetComponent<UILabel>();
        priceSprite = transform.FindChild("ButtonPanel/BuyButton/Sprite").GetComponent<UISprite>();
        

    }
}
