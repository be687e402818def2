/*
 * Runs a family package purchase popup whose contents depend on a package tier and on the player's
 * country. Awake runs before init, finds the child panels, buttons and labels, and shows or hides
 * them by ServerData.country. init records the tier, first parks the window small and off screen,
 * then addPurchase adds the tier's goods prefab under AddPanel, centers the window and scales it
 * up. getInfo forwards to the package component inside that prefab, so it needs addPurchase to
 * have run. The remaining handlers open a store plate, report push result errors as toasts, open
 * the withdrawal page or close the window.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using NPA;
using EVNEREN;

public class FamilyPackageManager : MonoBehaviour, INPListenerType, INPPlateListener {

    //주문형
    [SkipRename]
    private void commercial()
    {
        // Identifies the player to the plate by account and player name; the keys are passed
        // exactly as written.
        NPCSInfo thirdUID = new NPCSInfo();
        thirdUID["GameID"] = ServerData.account;
        thirdUID["ChracterName"] = ServerData.playerName;

        // Android opens the plate with INPC_IN and iOS with INPC_JP; on any other platform nothing
        // is shown.
        if (Application.platform == RuntimePlatform.Android)
        {
            NPAccount.Instance.ShowPlate(INPCountry.INPC_IN, thirdUID, this);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            NPAccount.Instance.ShowPlate(INPCountry.INPC_JP, thirdUID, this);
        }
    }

    //OnePush
    public void OnActionPerformedResult(NPResult npResult)
    {
        var jsonResult = npResult.resultJson;
        var errorCode = jsonResult["errorCode"].AsInt;
        string resultJsonStr = npResult.resultJson.ToString();
        // Zero means success; the push on and off branches do nothing further.
        if (errorCode == 0)
        {
            if (npResult.requestTag == NPA.NPRequestTypeTag.NPRequestTypeOnPush)
            {
            }
            else if (npResult.requestTag == NPA.NPRequestTypeTag.NPRequestTypeOffPush)
            {
            }
        }
        else
        {
            // Shows the error text followed by the code, e.g. text "X" with code 3 shows "X (3)".
            ServerData.showToast((string)npResult.resultJson["errorText"] + " (" + errorCode + ")", false);
        }
    }

    //window close
    [SkipRename]
    private void close()
    {
        // Calls ServerData.familyNewCheck before the window object is destroyed.
        ServerData.familyNewCheck();
        Destroy(gameObject);
    }

    //청약철회규정 보기
    [SkipRename]
    private void withdraw()
    {
        Application.OpenURL(HttpUrlFactory.WITHDRAWN);
    }

    /// <summary>
    /// BEGINNER is 0 and the rest count up to HIGHMASTER at 4; the order matches the switch cases
    /// in getInfo and addPurchase.
    /// </summary>
    public enum TYPE : int
    {
        BEGINNER = 0,
        EXPERT,
        MASTER1,
        MASTER2,
        HIGHMASTER
    }
    private TYPE currentType;

    private GameObject addPanel;
    private GameObject subscriptionButton;
    private GameObject commercialTransactionButton;
    private GameObject descLabel1;
    private GameObject descLabel2;
    private GameObject descLabel3;
    private GameObject subscriptionLabel;
    private GameObject subscriptionLabel2;

    public void init(TYPE currentType)
    {
        // Parks the window small and far above the view until addPurchase has added its contents.
        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        transform.localPosition = new Vector3(0f, 2000f, 0f);

        this.currentType = currentType;

        addPurchase();
    }

    /// <summary>
    /// Looks the component up inside AddPanel, so it finds nothing unless addPurchase has already
    /// added the matching prefab; MASTER2 uses GrandMasterFamilyPackage and HIGHMASTER uses
    /// HighMasterFamilyPackage.
    /// </summary>
    public void getInfo()
    {
        switch(this.currentType)
        {
        case TYPE.BEGINNER:
            addPanel.GetComponentInChildren<BeginnerFamilyPackage>().getInfo();
            break;
		case TYPE.EXPERT:
			addPanel.GetComponentInChildren<ExpertFamilyPackage>().getInfo();
			break;
		case TYPE.MASTER1:
			addPanel.GetComponentInChildren<MasterFamilyPackage>().getInfo();
			break;
		case TYPE.MASTER2:
			addPanel.GetComponentInChildren<GrandMasterFamilyPackage>().getInfo();
			break;
		case TYPE.HIGHMASTER:
			addPanel.GetComponentInChildren<HighMasterFamilyPackage>().getInfo();
			break;
        }
    }

    /// <summary>
    /// MASTER2 loads grandmasterGoodsPrefab and HIGHMASTER loads grandmasterGoodsPrefab2.
    /// </summary>
    private void addPurchase()
    {
        switch(this.currentType)
        {
        case TYPE.BEGINNER:
            NGUITools.AddChild(addPanel, (ResourceFactory.Load("prefabs/Retention/beginnerGoodsPrefab")) as GameObject);
            break;
		case TYPE.EXPERT:
			NGUITools.AddChild(addPanel, (ResourceFactory.Load("prefabs/Retention/expertGoodsPrefab")) as GameObject);
			break;
		case TYPE.MASTER1:
			NGUITools.AddChild(addPanel, (ResourceFactory.Load("prefabs/Retention/masterGoodsPrefab")) as GameObject);
			break;
		case TYPE.MASTER2:
			NGUITools.AddChild(addPanel, (ResourceFactory.Load("prefabs/Retention/grandmasterGoodsPrefab")) as GameObject);
			break;
		case TYPE.HIGHMASTER:
			NGUITools.AddChild(addPanel, (ResourceFactory.Load("prefabs/Retention/grandmasterGoodsPrefab2")) as GameObject);
			break;
        }
        // Centers the window before scaleUpDialog animates it open from the small scale set in
        // init.
        transform.localPosition = Vector3.zero;
        DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
    }

    /// <summary>
    /// Looks up children by fixed names, so renaming any child in the prefab breaks these lookups.
    /// </summary>
    void Awake()
    {
        addPanel = transform.FindChild("AddPanel").gameObject;
        subscriptionButton = transform.FindChild("ButtonPanel").FindChild("SubscriptionButton").gameObject;
        commercialTransactionButton = transform.FindChild("ButtonPanel").FindChild("CommercialTransactionButton").gameObject;
        descLabel1 = transform.FindChild("LabelPanel").FindChild("DescLabel1").gameObject;
        descLabel2 = transform.FindChild("LabelPanel").FindChild("DescLabel2").gameObject;
        descLabel3 = transform.FindChild("LabelPanel").FindChild("DescLabel3").gameObject;
        subscriptionLabel = transform.FindChild("LabelPanel").FindChild("SubscriptionLabel").gameObject;
        subscriptionLabel2 = transform.FindChild("LabelPanel").FindChild("SubscriptionLabel2").gameObject;
        // KR shows the subscription button and both subscription labels with no description
        // labels; JP shows the commercial transaction button and the three description labels; any
        // other country shows only the description labels and neither button.
        if (ServerData.country.CompareTo("KR") == 0) //한국
        {
            subscriptionButton.SetActive(true);
            commercialTransactionButton.SetActive(false);
            descLabel1.SetActive(false);
            descLabel2.SetActive(false);
            descLabel3.SetActive(false);
            subscriptionLabel.SetActive(true);
            subscriptionLabel2.SetActive(true);
        }
        else if (ServerData.country.CompareTo("JP") == 0) //일본
        {
            subscriptionButton.SetActive(false);
            commercialTransactionButton.SetActive(true);
            descLabel1.SetActive(true);
            descLabel2.SetActive(true);
            descLabel3.SetActive(true);
            subscriptionLabel.SetActive(false);
            subscriptionLabel2.SetActive(false);
        }
        else //그외 국가들
        {
            subscriptionButton.SetActive(false);
            commercialTransactionButton.SetActive(false);
            descLabel1.SetActive(true);
            descLabel2.SetActive(true);
            descLabel3.SetActive(true);
            subscriptionLabel.SetActive(false);
            subscriptionLabel2.SetActive(false);
        }
    }
}
