/*
 * Drives one entry in a black-market shop list. init reads the entry from a JSON token, picks the
 * icon atlas, name and grade by item type and the price icon by the parent shop's type, then shows
 * either the stock and total price or a sold-out state. clicked opens a detail popup chosen by
 * item type and hands it this button. buy checks the player's balance in the shop's currency, then
 * asks the shop for one unit. init writes to the widgets Awake caches and reads
 * bm_goldParent.bm_parant.type, so both must be in place before init is called.
 */
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using EVNEREN;

[Skip]
public class BlackMarketItemButton : MonoBehaviour
{
    /// <summary>
    /// Owner panel passed to init. Its bm_parant supplies the shop type and the requestBuy call.
    /// </summary>
    public BM_GoldAddPanel bm_goldParent { get; set; }
    /// <summary>
    /// Shop slot number from the token. It is used in the object's name and sent with requestBuy.
    /// </summary>
    public int num { get; set; }
    /// <summary>
    /// Kept whole so the generic info dialog can read fields beyond the ones copied here.
    /// </summary>
    private JToken myToken;
    /// <summary>
    /// Unit price from itemgold. The label shows price times itemcount, while buy compares the
    /// balance with this unit price.
    /// </summary>
    public int price{ get; set; }
    public string itemid{ get; set; }
    private GameObject saleObj;
    private GameObject soldoutObj;
    private UILabel nameLabel;
    private UILabel priceLabel;
    private UILabel countLabel;
    private UISprite itemSprite;
    private UISprite teduriSprite;
    private UISprite priceIconSprite;
    private UISprite checkSprite;
    private UISprite unitTypeSprite;
    private UIButtonMessage buttonMessage;
    /// <summary>
    /// Stays true for one second after a buy request, so repeated taps in that time send nothing.
    /// </summary>
    private bool buttonflag;
    private string itemtype;
    private string itemname;
    private string _sellType;

    /// <summary>
    /// Assigned only in GOLD shops, where it also names the price icon sprite. In other shops it
    /// keeps its previous value.
    /// </summary>
    public string sellType
    {
        get { return this._sellType; }
        set { this._sellType = value; }
    }

    /// <summary>
    /// Remaining stock from the token. Zero switches the entry to its sold-out look.
    /// </summary>
    private int itemcount;

    /// <summary>
    /// Caches children by fixed names and sets the resting state: sale badge and check mark hidden,
    /// and the button unlocked. The sold-out caption is localised only here, since init never
    /// changes it.
    /// </summary>
    void Awake()
    {
        Transform transform = base.transform;
        this.buttonMessage = base.GetComponent<UIButtonMessage>();
        this.saleObj = transform.FindChild("Sale").gameObject;
        this.soldoutObj = transform.FindChild("Soldout").gameObject;
        this.itemSprite = transform.FindChild("Item").GetComponent<UISprite>();
        this.teduriSprite = transform.FindChild("ItemTeduri").GetComponent<UISprite>();
        this.priceIconSprite = transform.FindChild("MainBG/Sprite").GetComponent<UISprite>();
        this.nameLabel = transform.FindChild("Name").GetComponent<UILabel>();
        this.priceLabel = transform.FindChild("Price").GetComponent<UILabel>();
        this.countLabel = transform.FindChild("Count").GetComponent<UILabel>();
        this.soldoutObj.transform.FindChild("Label").GetComponent<UILabel>().text = Lang.getString("CL00621");
        this.checkSprite = transform.FindChild("CheckSprite").GetComponent<UISprite>();
        this.checkSprite.enabled = false;
        this.unitTypeSprite = base.transform.FindChild("UnitTypeSprite").GetComponent<UISprite>();
        this.saleObj.SetActive(false);
        this.buttonflag = false;
    }

    public void init(BM_GoldAddPanel bm_goldParent, JToken token)
    {
        // The type sprite is hidden first, and only UNIT entries whose id contains C0094 show it
        // again.
        this.unitTypeSprite.gameObject.SetActive(false);
        this.bm_goldParent = bm_goldParent;
        this.myToken = token;
        this.num = token.Value<int>("num");
        this.itemid = token.Value<string>("itemid");
        this.itemtype = token.Value<string>("itemtype");
        this.price = token.Value<int>("itemgold");
        // grade stays 0 for TICKET, GUILDMARK, RANDOMBOX and unknown types, which then get the
        // grade-0 outline colour.
        int grade = 0;
        this.itemcount = token.Value<int>("itemcount");
        UIAtlas uIAtlas;
        // The icon sprite defaults to the item id. Only UNIT replaces it with the prefab name from
        // the stat model.
        string spriteName = this.itemid;
        base.gameObject.name = "BlackMarketItemButton" + this.num;
        this.checkSprite.enabled = false;
        // Each item type picks its icon atlas and, where a model exists, its name and grade.
        // EQUIP and ACCESSORY clear itemname, unknown types leave itemname as it was, and TICKET,
        // GUILDMARK and RANDOMBOX keep it only when the lookup finds a model.
        if (this.itemtype.CompareTo("ITEM") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/StuffItemIcon") as GameObject).GetComponent<UIAtlas>();
            BaseItemModel baseItemModel = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            this.itemname = baseItemModel.itemName;
            grade = baseItemModel.grade;
        }
        else if (this.itemtype.CompareTo("PIECE") == 0) // 조각
        {
            // Pieces pick a unit atlas by id. Ids starting with L use Unit1; other ids are
            // compared as strings. For example, C0015 sorts before C0021 and uses Unit1, C0030
            // uses Unit2, and C0050 uses Unit3.
            if (this.itemid.ToCharArray()[0] == 'L')
            {
                uIAtlas = (ResourceFactory.Load("prefabs/atlas/Unit1") as GameObject).GetComponent<UIAtlas>();
            }
            else if (this.itemid.CompareTo("C0021") == -1)
            {
                uIAtlas = (ResourceFactory.Load("prefabs/atlas/Unit1") as GameObject).GetComponent<UIAtlas>();
            }
            else if (this.itemid.CompareTo("C0046") == -1)
            {
                uIAtlas = (ResourceFactory.Load("prefabs/atlas/Unit2") as GameObject).GetComponent<UIAtlas>();
            }
            else
            {
                uIAtlas = (ResourceFactory.Load("prefabs/atlas/Unit3") as GameObject).GetComponent<UIAtlas>();
            }
            BaseItemModel baseItemModel2 = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            CCLog.LogWarning("itemid " + this.itemid);
            this.itemname = baseItemModel2.itemName;
            grade = baseItemModel2.grade;
        }
        else if (this.itemtype.CompareTo("UNIT") == 0) //Unit
        {
            UnitBaseStatModel unitBaseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[this.itemid] as UnitBaseStatModel;
            uIAtlas = ServerData.changeStringToAtlas(this.itemid);
            spriteName = unitBaseStatModel.prefabs;
            // The grade is the last character of the id read as a number, so an id ending in 4
            // gives grade 4. A non-digit there makes int.Parse throw.
            grade = int.Parse(this.itemid.Substring(this.itemid.Length - 1));
            if (this.itemid.Contains("C0094"))
            {
                this.unitTypeSprite.spriteName = unitBaseStatModel.type;
                this.unitTypeSprite.gameObject.SetActive(true);
            }
            else
            {
                this.unitTypeSprite.gameObject.SetActive(false);
            }
            this.itemname = unitBaseStatModel.unitName;
        }
        else if (this.itemtype.CompareTo("EQUIP") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/unitEquipItem") as GameObject).GetComponent<UIAtlas>();
            // EQUIP and ACCESSORY take their grade straight from the token, not from a model
            // lookup.
            grade = token.Value<int>("grade");
            this.itemname = string.Empty;
        }
        else if (this.itemtype.CompareTo("ACCESSORY") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/AccessoryItemIcon") as GameObject).GetComponent<UIAtlas>();
            grade = token.Value<int>("grade");
            this.itemname = string.Empty;
        }
        else if (this.itemtype.CompareTo("TICKET") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/DialogIcon") as GameObject).GetComponent<UIAtlas>();
            BaseItemModel baseItemModel3 = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            if (baseItemModel3 != null)
            {
                this.itemname = baseItemModel3.itemName;
            }
        }
        else if (this.itemtype.CompareTo("GUILDMARK") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/GuildIcon") as GameObject).GetComponent<UIAtlas>();
            BaseItemModel baseItemModel4 = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            if (baseItemModel4 != null)
            {
                this.itemname = baseItemModel4.itemName;
            }
        }
        else if (this.itemtype.CompareTo("RANDOMBOX") == 0)
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/DialogIcon") as GameObject).GetComponent<UIAtlas>();
            BaseItemModel baseItemModel5 = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            if (baseItemModel5 != null)
            {
                this.itemname = baseItemModel5.itemName;
            }
        }
        else
        {
            uIAtlas = (ResourceFactory.Load("prefabs/atlas/DialogIcon") as GameObject).GetComponent<UIAtlas>();
        }
        this.itemSprite.atlas = uIAtlas;
        this.itemSprite.spriteName = spriteName;
        // The outline colour of the frame follows the grade worked out above.
        ServerData.setOutLineCol(this.teduriSprite, grade);
        // The currency icon follows the shop type. GOLD shops use the per-item selltype from the
        // token, and GUILD shops use a point icon for guild marks and a coin icon otherwise. An
        // unrecognised shop type leaves the sprite unchanged.
        if (this.bm_goldParent.bm_parant.type == "GOLD") //J2_CURRENCY 추가부분 Start
        {
            this.sellType = token.Value<string>("selltype");
            this.priceIconSprite.spriteName = this.sellType;
        }
        else if (this.bm_goldParent.bm_parant.type == "HONOR")
        {
            this.priceIconSprite.spriteName = "HONOR_COIN";
        }
        else if (this.bm_goldParent.bm_parant.type == "ADVENTURE")
        {
            this.priceIconSprite.spriteName = "ADVEN_COIN";
        }
        else if (this.bm_goldParent.bm_parant.type == "GUILD")
        {
            if (this.itemtype.Equals("GUILDMARK"))
            {
                this.priceIconSprite.spriteName = "GUILD_POINT";
            }
            else
            {
                this.priceIconSprite.spriteName = "GUILD_COIN";
            }
        }
        else if (this.bm_goldParent.bm_parant.type == "GODJAIL")
        {
            this.priceIconSprite.spriteName = "GODJAIL_BADGE";
        }
        this.nameLabel.text = this.itemname;
        // Only stackable types show a count, such as x3. UNIT, EQUIP, ACCESSORY and GUILDMARK show
        // an empty count.
        if (this.itemtype.Equals("ITEM") || this.itemtype.Equals("PIECE") || this.itemtype.Equals("TICKET") || this.itemtype.Equals("RANDOMBOX"))
        {
            this.countLabel.text = "x" + this.itemcount;
        }
        else
        {
            this.countLabel.text = string.Empty;
        }
        // Zero stock replaces the price with the same localised text as the sold-out caption.
        // Otherwise the total is price times count with group separators; for example, 1500 and 3
        // give 4,500 in a comma-grouping culture.
        if (this.itemcount == 0)
        {
            this.priceLabel.text = Lang.getString("CL00621");
        }
        else
        {
            this.priceLabel.text = string.Format("{0:n0}", this.price * this.itemcount);
        }
        // Out of stock shows the overlay, disables UIButtonMessage so taps are no longer
        // forwarded, hides the count and greys the name and price to 0.3. In stock sets all of
        // these back, so a reused button recovers.
        if (this.itemcount > 0)
        {
            this.soldoutObj.SetActive(false);
            this.buttonMessage.enabled = true;
            this.countLabel.enabled = true;
            Color color = new Color(1f, 1f, 1f, 1f);
            this.nameLabel.color = color;
            this.priceLabel.color = color;
        }
        else
        {
            this.soldoutObj.SetActive(true);
            this.buttonMessage.enabled = false;
            this.countLabel.enabled = false;
            Color color2 = new Color(0.3f, 0.3f, 0.3f, 1f);
            this.nameLabel.color = color2;
            this.priceLabel.color = color2;
        }
    }

    /// <summary>
    /// Reads itemtype, so the result only means something after init.
    /// </summary>
    public bool isGuildMark()
    {
        return this.itemtype.Equals("GUILDMARK");
    }

    /// <summary>
    /// Opens the popup that matches the item type and passes it this button and the current count.
    /// ITEM, TICKET and RANDOMBOX also advance the tutorial while the black-market tutorial runs.
    /// UNIT is added with NGUITools.AddChild instead of add_NewDialog. EQUIP, ACCESSORY and unknown
    /// types get the generic info dialog with the raw token.
    /// </summary>
    private void clicked()
    {
        if (this.itemtype.Equals("ITEM") || this.itemtype.Equals("TICKET") || this.itemtype.Equals("RANDOMBOX"))
        {
            if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
            {
                ServerData.nextTutorial("BlackMarketItemButton");
            }
            GameObject gameObject = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/blackMarketItemPopup") as GameObject, 50f, default(Vector3));
            BaseItemModel baseItemModel = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            gameObject.GetComponent<BlackMarketItemPopup>().init(baseItemModel, this.itemcount, this);
        }
        else if (this.itemtype.Equals("UNIT"))
        {
            GameObject gameObject2 = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/blackMarketUnitPopup") as GameObject);
            gameObject2.GetComponent<BlackMarketUnitPopup>().init(this.itemid, this.itemcount, this);
        }
        else if (this.itemtype.Equals("GUILDMARK"))
        {
            GameObject gameObject3 = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/blackMarketItemPopup") as GameObject, 50f, default(Vector3));
            BaseItemModel baseItemModel2 = ServerData.itemId2BaseItemModelHash[this.itemid] as BaseItemModel;
            gameObject3.GetComponent<BlackMarketItemPopup>().init(baseItemModel2, this.itemcount, this);
        }
        else
        {
            GameObject gameObject4 = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/BlackMarketItemInfoDialog2") as GameObject, 50f, default(Vector3));
            gameObject4.GetComponent<BlackMarketItemInfoDialog2>().init(this.myToken, this.itemcount, this);
        }
    }

    private void buy() // 상점 구매 버튼
    {
        // The balance is picked by shop type. An unrecognised type leaves it at 0, so any positive
        // price is refused.
        string type = this.bm_goldParent.bm_parant.type; //J2_CURRENCY
        long num = 0L;
        if (type == "GOLD")
        {
            num = ServerData.gold;
        }
        else if (type == "HONOR")
        {
            num = ServerData.hcoin;
        }
        else if (type == "ADVENTURE")
        {
            num = ServerData.advcoin;
        }
        else if (type == "GUILD")
        {
            num = ServerData.guildcoin;
        }
        else if (type == "GODJAIL")
        {
            num = ServerData.godjailBadge;
        }

        // The balance check runs before the cooldown check, so a short balance still shows the
        // toast during the one-second lock.
        if (num < this.price)
        {
            string msg = Lang.getString(type); //J2_CURRENCY
            if (!type.Equals("GOLD")) // 골드가 아니라면 CL00624 (로) 이 추가됨. ex. 명예 (로)
            {
                msg += Lang.getString("CL00624");
            }

            if (type.Equals("HONOR") || type.Equals("GUILD") || type.Equals("GOLD") || type.Equals("GODJAIL"))
            {
                LangFormatString.formatString(Lang.getString("CL00625"), new string[]
				{
					msg
				}); //J2_CURRENCY HONOR, GOLD, GUILD 출력 "[c566c6c]%s[-]이(가) 부족합니다."
            }
            else
            {
                LangFormatString.formatString(Lang.getString("CL01116"), new string[]
				{
					msg
				}); //J2_CURRENCY ADVENTURE, PROOFBADGE 출력 "%1$s이(가) 부족합니다." 
            }
            ServerData.showToast(msg);
            return;
        }
        // After a request, further taps return here until resetButton clears the flag one second
        // later.
        if (this.buttonflag)
        {
            return;
        }
        this.buttonflag = true;
        base.StartCoroutine(this.resetButton());
        // Always requests a single unit, identified by slot number and item id.
        this.bm_goldParent.bm_parant.requestBuy(this.num, this.itemid, 1);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the lock lasts longer when Time.timeScale is below 1.
    /// The coroutine runs on this button, so it stops if the object is deactivated or destroyed.
    /// </summary>
    private IEnumerator resetButton()
    {
        yield return new WaitForSeconds(1f);
        this.buttonflag = false;
        yield break;
    }
}
