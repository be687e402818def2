/*
 * Hosts the accessory detail panels opened from the inventory or from a hero's equip screen: a
 * main info panel on the left and, on the right, one of an upgrade panel, a grind option panel, a
 * second info panel or the list of equippable accessories. Opening a right panel slides the main
 * panel to local x -270, places the new panel at x 270 and scales it from 0.01 to 1 over 0.3
 * seconds. Closing runs the reverse tween, and its iTween oncomplete callback destroys the panel
 * and nulls its field, so the null checks on these fields track which panels are open. Destroying
 * the whole dialog makes OnDestroy refresh the hero screen's equippable items.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

using JsonFx.Json;

// 악세서리 인벤의 각종 버튼들을 누르면 나타나는 디테일 화면들 통합 관리 스크립트입니다.
// 인벤토리 중앙에 악세서리를 보여주는 부분 부터, 착용 / 레벨업 / 그라운드 모든 버튼들은
// 이 스크립트를 부모로 영역 형성 하고 있습니다.
public class InvenAcceBaseDialog : MonoBehaviour 
{
    private GameObject equipDlgObj; // 악세서리(영웅) 착용할 수 있는 오브젝트
    private GameObject mainAcceInfoObj; // 기존에 악세서리(영웅)의 정보가 보여질 오브젝트
    private GameObject secondAcceInfoObj; //힘 체 마 강화 오브젝트 새로 생성되면 정보가 사용자 선택 되어 보여짐
    private GameObject acceUpObj; // 강화되었을 때 좌우 변화된 영역 표시 하는 오브젝트
    private GameObject grindDlgObj; // 원석 장착할 수 있는 오브젝트
    /// <summary>
    /// Background image under the AlphaBGButton child; setInvenCloseMainInfoDlg fades it out.
    /// </summary>
    private GameObject bgObj;

    public UnitAcceAddDialog equipDialog; 
    /// <summary>
    /// Set only by initInInven and handed out through getInvenDialog; it stays null in the hero
    /// equip flow.
    /// </summary>
    private InvenItemDialog invenDialog;
    /// <summary>
    /// Set to true by the upgrade-opening methods when the type is UPGRADE and never reset within
    /// this class.
    /// </summary>
    public bool isUpgrade;
	
    void Awake()
    {
        // Looked up once here because setInvenCloseMainInfoDlg fades it and needs it before any
        // panel is built.
        bgObj = transform.FindChild("AlphaBGButton").FindChild("bg").gameObject;
    }

    // 악세서리의 각종 버튼을 누르고 왼쪽 상단의 x 버튼을 누르면 실행되는 함수
	[Beebyte.Obfuscator.SkipRenameAttribute]
    void close()
    {
        closeCallback();
    }

    void OnDestroy()
    {
        // When the hero dialog panel exists, its UnitDialog refreshes which items can be equipped
        // once this dialog is gone, whichever close path destroyed it.
        if (EVNEREN.ServerData.dialogPanel != null)
        {
            UnitDialog ud = EVNEREN.ServerData.dialogPanel.GetComponentInChildren<UnitDialog>();

            if (ud != null)
            {
                ud.refreshCanEquipItem();
            }
        }
    }

    //Send Message
	[Beebyte.Obfuscator.SkipRenameAttribute]
    public void closeDialog()
    {
        // Same immediate destroy as close, with no scale-down tween, unlike
        // setInvenCloseMainInfoDlg.
        closeCallback();
    }

	[Beebyte.Obfuscator.SkipRenameAttribute]
    void closeCallback()
    {
        Destroy(gameObject);
    }

    // 착용할 수 있는 악세서리(영웅)을 리턴합니다.
    public UnitAcceAddDialog getEquipDialog()
    {
        return equipDialog;
    }

    public InvenItemDialog getInvenDialog() 
    {
        return invenDialog;
    }

    public InvenAcceInfoDialog getMainInfoDialog()
    {
        // Returns null when no main info panel has been created or it was destroyed.
        if (mainAcceInfoObj != null)
            return mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>();
        return null;
    }

    // 악세(영웅)에서 인벤토리 악세서리 선택했을 때 리스트
    public void initInHero(UnitDialog unitParent, int type )
    {
        // Advances the tutorial first when the equipment tutorial is running, before the equip
        // list is built.
        if (TutorialManager.tutorialmanager.tutorialType ==  TutorialManager.TUTORIAL_TYPE.EQUIPMENT)
        {
            ServerData.nextTutorial(gameObject.name);
        }

        // Type 3 or lower loads the InvenAccItem prefab and 4 or higher the UnitDialog prefab;
        // both must carry UnitAcceAddDialog, since the component is fetched the same way.
        if (type > 3)
        {
            equipDlgObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/UnitDialog/UnitAcceAddDialog") as GameObject);
        }
        else
        {
            equipDlgObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenAccItem/acceAddDialog") as GameObject);
        }

        // The equip list takes the right slot at x 270, which leaves the left slot free for
        // setHeroAddLeftInfoAtRightEquipDlg.
        equipDlgObj.transform.localPosition = new Vector3(270, 0, 0);
        equipDialog = equipDlgObj.GetComponent<UnitAcceAddDialog>();
        equipDialog.init(unitParent, type);
    }
		
    // 인벤토리에서 악세 (단일) 선택했을 때 리스트
    public void initInInven(InvenAccessoryModel model, InvenItemDialog invenDialog, UnitAcceTableModel dataTableModel)
    {
        this.invenDialog = invenDialog;

        bool isPlayerArticle = false;
        // Same type split as initInHero: below 4 uses the InvenAccItem prefab, otherwise the
        // InvenItem prefab; both must carry InvenAcceInfoDialog.
        if (model.type < 4)
        {
            isPlayerArticle = true;
        }
        else
        {
            isPlayerArticle = false;
        }

        if (!isPlayerArticle)
        {
            mainAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceInfoDialog") as GameObject);
        }
        else
        {
            mainAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenAccItem/acceItemInfoDialog") as GameObject);
        }
      
        mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>().init(model, dataTableModel, true, false);
        
    }

    // 강화 버튼을 클릭했을 때 InvenItem 화면에 INVEN ACCE 모델을 받아 좌측 악세서리 정보, 우측 강화 정보 표시 하는 함수.
    // 강화중인 도중에 좌 여는것은 버그로 판단되어 활성화 여부는 따지지 않지만 강화가 이미 있을시 
    // 그라운드 버튼으로 검사하지않고 강화 버튼은 강화오브젝트, 그라운드오브젝트 삭제합니다. 생성 오브젝트를 처리하는것에 대한 부분은 좌단 버튼쪽에 처리 하였습니다
    public InvenAcceUpDialog setInvenAddUpDlg(InvenAcceUpDialog.ACC_UP_TYPE type, UnitAcceTableModel dataTableModel)
    {
        // Returns null and builds nothing unless the main info panel exists and is active.
        if (mainAcceInfoObj != null)
        {
            if (mainAcceInfoObj.activeInHierarchy)
            {
                if (type == InvenAcceUpDialog.ACC_UP_TYPE.UPGRADE)
                {
                    isUpgrade = true;
                }

                // An open grind or upgrade panel is destroyed so a fresh upgrade panel always
                // replaces whatever held the right slot; pressing the button again therefore
                // rebuilds it with current data.
                if (grindDlgObj != null)
                {
                    if (grindDlgObj.activeInHierarchy)
                    {
                        Destroy(grindDlgObj);
                        // Fields are nulled right after Destroy because Unity removes the object
                        // only at the end of the frame, and later checks in this class rely on the
                        // field.
                        grindDlgObj = null;
                    }
                }

                if (acceUpObj != null)
                {
                    if (acceUpObj.activeInHierarchy)
                    {
                        Destroy(acceUpObj);
                        acceUpObj = null;
                    }
                }

                // 강화 하는 도중에도 원석을 누르지 않더라도 강화 당시 아이템 내용의 갱신이 보여야한다.
                // 25lv 다시 조정함. 작업시간이 짧았음으로 우선 25lv는 원석버튼을 눌러도 갱신되도록 함.
                InvenAcceInfoDialog infoDlg = mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>();

                acceUpObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceUpDialog") as GameObject);         
                InvenAcceUpDialog upDlg = acceUpObj.GetComponent<InvenAcceUpDialog>();
                // The upgrade panel gets the main panel's model and the panel itself, so the
                // upgrade screen reads the same item the left side shows.
                upDlg.init(infoDlg.model, infoDlg, type, dataTableModel);

                // The main panel slides to x -270 over 0.5 seconds while the new panel scales up
                // from 0.01 over 0.3 seconds at x 270; z -4 keeps it in front.
                iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", -270, "time", 0.5f, "islocal", true));

                acceUpObj.transform.localPosition = new Vector3(270, 0, -4);

                acceUpObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
                iTween.ScaleTo(acceUpObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));

                return upDlg;
            }
        }
        return null;
    }

    // 강화가 보여지는 상황에서 다시 강화를 숨기려 누르면 이 함수로 들어옵니다.
	[Beebyte.Obfuscator.SkipRenameAttribute]
    void acceUpObjClose()
    {
        // Closes the front-most panel in a fixed order: upgrade, then grind, then main info, and
        // only with none of them open the dialog itself. RequireReceiver makes Unity log an error
        // if the target has no such method.
        if (acceUpObj != null)
        {
            acceUpObj.SendMessage("close", SendMessageOptions.RequireReceiver);
        }
        else if (grindDlgObj != null)
        {
            grindDlgObj.SendMessage("closeClicked", SendMessageOptions.RequireReceiver);
        }
        else if (mainAcceInfoObj != null)
        {
            mainAcceInfoObj.SendMessage("close", SendMessageOptions.RequireReceiver);
        }
        else
        {
            close();
        }
    }

    // 인벤토리 오른쪽의 원석 장착 dlg 설정함수
    // 원석은 강화 중에 누르더라도 활성중이라는 타이틀이 안뜨므로 강화당시 정보 이미지의 갱신 나타남.
    public void setInvenAddGrindDlg(InvenAccessoryModel model)
    {
        if (mainAcceInfoObj != null)
        {
            if (mainAcceInfoObj.activeInHierarchy)
            {
                // Does nothing while a grind panel already exists, so a second press cannot stack
                // two of them.
                if (grindDlgObj == null)
                {
                    if (acceUpObj != null)
                    {
                        if (acceUpObj.activeInHierarchy)
                        {
                            Destroy(acceUpObj);
                            acceUpObj = null;
                        }
                    }

                    grindDlgObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/grindoptionselect") as GameObject);

                    InvenGrindOptionSelectDialog grindSelectDlg = grindDlgObj.GetComponent<InvenGrindOptionSelectDialog>();

                    // The third argument is true here and false in setHeroAddRightGrindDlg,
                    // separating the inventory flow from the hero equip flow.
                    grindSelectDlg.init(model , this , true);

                    iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", -270, "time", 0.5f, "islocal", true));

                    grindDlgObj.transform.localPosition = new Vector3(270, 0, -4);
                    grindDlgObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

                    iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));
                }
            }
        }
    }

    // 인벤토리에서 강화 닫으면 강화 닫고, 다시 중앙의 악세서리 정보 보낼 설정치 찾을 때 오는 함수
	[Beebyte.Obfuscator.SkipRenameAttribute]
    public void setInvenCloseUpDlg()
    {
        // The upgrade panel shrinks to 0.01 over 0.3 seconds, and upDlgScaleDownComplete then
        // destroys it and clears the field; the main panel returns to x 0 at the same time.
        iTween.ScaleTo(acceUpObj, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.3f,"islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "upDlgScaleDownComplete"));
        
        iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", 0, "time", 0.5f, "islocal", true));
    }


    // 인벤토리에서 원석 장착 닫으면 원석 닫고, 다시 중앙의 악세서리 정보 보낼 설정치 찾을 때 오는 함수
	[Beebyte.Obfuscator.SkipRenameAttribute]
    public void setInvenCloseGrindDlg()
    {
        // Same close pattern as the upgrade panel, ending in rightGrindScaleDownComplete.
        iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.3f,"islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "rightGrindScaleDownComplete"));

        iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", 0, "time", 0.5f, "islocal", true));
    }

    
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void upDlgScaleDownComplete()
    {
        // Runs as the iTween oncomplete callback, so the panel is removed only after it has shrunk
        // out of view.
        Destroy(acceUpObj);
        acceUpObj = null;
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void setInvenCloseMainInfoDlg()
    {
        // Shrinks the main panel and fades the background to alpha 0 over the same 0.3 seconds;
        // mainScaleDownComplete then destroys this whole dialog.
        iTween.ScaleTo(mainAcceInfoObj, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.3f, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "mainScaleDownComplete"));

        TweenAlpha.Begin(bgObj, 0.3f, 0);
    }

	[Beebyte.Obfuscator.SkipRenameAttribute]
    void mainScaleDownComplete()
    {
        Destroy(this.gameObject);
    }





    // 악세서리 착용하는 화면으로 가면 가장 먼저 , 좌 왼쪽 상단에 악세 정보 부분을 셋팅 하는 함수.
    public GameObject setHeroAddLeftInfoAtRightEquipDlg(InvenAccessoryModel model, UnitAcceTableModel dataTableModel)
    {
        // Any active main panel is replaced, so each call shows only the newly passed accessory on
        // the left.
        if (mainAcceInfoObj != null)
        {
            if (mainAcceInfoObj.activeInHierarchy)
            {
                Destroy(mainAcceInfoObj);
                mainAcceInfoObj = null;
            }
        }

        bool isPlayerArticle = false;
        if (model.type < 4)
        {
            isPlayerArticle = true;
        }
        else
        {
            isPlayerArticle = false;
        }

        if (!isPlayerArticle)
        {
            mainAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceInfoDialog") as GameObject);
        }
        else
        {
            mainAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenAccItem/acceItemInfoDialog") as GameObject);
        }

        mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>().init(model, dataTableModel, false, false);
        // The close button is disabled on this left panel; in the hero flow it is closed through
        // setHeroCloseLeftInfoDlg instead.
        mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>().setCloseButtonDisable();
        // Placed straight at x -270 with no slide, because the equip list already holds the right
        // slot.
        mainAcceInfoObj.transform.localPosition = new Vector3(-270, 0, 0);
        mainAcceInfoObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        iTween.ScaleTo(mainAcceInfoObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));

        return mainAcceInfoObj;
    }


    // 인벤토리에서 악세서리를 착용 화면에서 강화 보여질 수 있도록 세팅.
    public InvenAcceUpDialog setHeroAddRightUpAtLeftInfo(InvenAcceUpDialog.ACC_UP_TYPE type, UnitAcceTableModel dataTableModel, bool isRealAcce = false)
    {
        
        if (mainAcceInfoObj != null)
        {
            if (mainAcceInfoObj.activeInHierarchy)
            {
                // The full open path runs only when no upgrade panel exists; otherwise control
                // falls to the rebuild below.
                if (acceUpObj == null)
                {
                    if (type == InvenAcceUpDialog.ACC_UP_TYPE.UPGRADE)
                    {
                        isUpgrade = true;
                    }

                    InvenAcceInfoDialog infoDlg = mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>();
                    acceUpObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceUpDialog") as GameObject);
                    
                    InvenAcceUpDialog upDlg = acceUpObj.GetComponent<InvenAcceUpDialog>();
                    upDlg.init(infoDlg.model, infoDlg, type, dataTableModel);

                    iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", -270, "time", 0.5f, "islocal", true));

                    acceUpObj.transform.localPosition = new Vector3(270, 0, -4);
                    acceUpObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

                    iTween.ScaleTo(acceUpObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));


                    // 25lv 만약 악세서리 상세에 강화 설정할 정보가 있다면 해제 합니다.
                    if (secondAcceInfoObj != null)
                    {
                        if (secondAcceInfoObj.activeInHierarchy)
                        {
                            Destroy(secondAcceInfoObj);
                            secondAcceInfoObj = null;
                        }
                    }   // 25lv 만약 강화가 보여지는 상황에서 다른 버튼을 누르면 다른 버튼 보여집니다.
                    else if (grindDlgObj != null)
                    {
                        if (grindDlgObj.activeInHierarchy)
                        {
                            Destroy(grindDlgObj);
                            grindDlgObj = null;
                        }
                    }
                    else  // 강화, 원석 두개의 상황이 아니면? 악세서리만 보이는 착용할 수 있는 악세서리 영역.
                    {
                        equipDisappearComplete();
                    }
                    
                    return upDlg;
                }                
            }
        }

        // Reached when the main info is missing, hidden, or an upgrade panel already exists; a
        // missing main info returns null and creates nothing.
        if (mainAcceInfoObj == null)
        {
            return null;
        }

        // Rebuild path: an existing upgrade panel is replaced at x 270 without sliding the main
        // panel or clearing other right-side views. It also runs when the main panel is inactive,
        // and it returns null even though a panel was built.
        if (acceUpObj != null)
        {
            Destroy(acceUpObj);
            acceUpObj = null;
        }

        InvenAcceInfoDialog currentInfoDlg = mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>();

        acceUpObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceUpDialog") as GameObject);

        InvenAcceUpDialog currentUpDlg = acceUpObj.GetComponent<InvenAcceUpDialog>();
        currentUpDlg.init(currentInfoDlg.model, currentInfoDlg, type, dataTableModel);

        acceUpObj.transform.localPosition = new Vector3(270, 0, -4);
        acceUpObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        iTween.ScaleTo(acceUpObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));

        return null;
    }

    // 인벤토리에서 악세서리를 착용 화면에서 원석에 대하여 보여질 수 있도록 세팅.
    public void setHeroAddRightGrindDlg(InvenAccessoryModel model)
    {
        if (mainAcceInfoObj != null)
        {
            if (mainAcceInfoObj.activeInHierarchy)
            {
                // Does nothing while a grind panel already exists.
                if (grindDlgObj == null)
                {
                    // Clears at most one right-side view: an active upgrade panel, else an active
                    // second info panel, else the equip list is hidden.
                    if (acceUpObj != null && acceUpObj.activeInHierarchy)
                    {
                        Destroy(acceUpObj);
                        acceUpObj = null;
                    }
                    else if (secondAcceInfoObj != null && secondAcceInfoObj.activeInHierarchy)
                    {
                        Destroy(secondAcceInfoObj);
                        secondAcceInfoObj = null;
                    }
                    else
                    {
                        equipDisappearComplete();
                    }

                    grindDlgObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/grindoptionselect") as GameObject);

                    InvenGrindOptionSelectDialog grindSelectDlg = grindDlgObj.GetComponent<InvenGrindOptionSelectDialog>();
                    // false marks the hero equip flow, as opposed to true in setInvenAddGrindDlg.
                    grindSelectDlg.init(model, this, false);

                    iTween.MoveTo(mainAcceInfoObj, iTween.Hash("x", -270, "time", 0.5f, "islocal", true));

                    grindDlgObj.transform.localPosition = new Vector3(270, 0, -4);
                    grindDlgObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

                    iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));
                }
            }
        }
    }

    public GameObject setHeroAddRightInfoAtLeftInfo(InvenAccessoryModel model, UnitAcceTableModel dataTableModel)
    {
        // Same type split as the other info builders: below 4 uses the InvenAccItem prefab.
        bool isPlayerArticle = false;
        if (model.type < 4)
        {
            isPlayerArticle = true;
        }
        else
        {
            isPlayerArticle = false;
        }

        if (!isPlayerArticle)
        {
            secondAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceInfoDialog") as GameObject);
        }
        else
        {
            secondAcceInfoObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/InvenAccItem/acceItemInfoDialog") as GameObject);
        }

        InvenAcceInfoDialog infoDlg = secondAcceInfoObj.GetComponent<InvenAcceInfoDialog>();
        // The last two flags are false, true here, against false, false for the left panel, which
        // marks this as the right-side comparison view.
        infoDlg.init(model, dataTableModel, false, true);

        // Placed at x 270 with z 0 and scaled in; the main panel is not moved because it already
        // sits at x -270 in this flow.
        secondAcceInfoObj.transform.localPosition = new Vector3(270, 0, 0);
        secondAcceInfoObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        iTween.ScaleTo(secondAcceInfoObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));

        // The equip list is hidden so the second info panel is the only view in the right slot.
        if (equipDlgObj != null)
        {
            equipDisappearComplete();
        }
        return secondAcceInfoObj;
    }

    
	[Beebyte.Obfuscator.SkipRenameAttribute]
    void equipDisappearComplete()
    {
        if (equipDlgObj != null)
        {
            // Hides rather than destroys the list, so the close methods can show it again with its
            // state kept by calling SetActive(true).
            equipDlgObj.SetActive(false);
        }
    }


    // 착용화면에서 강화 닫으면 강화 닫고, 다시 착용되어 있는 악세서리 정보 보고, 착용할 수 있는 악세서리 여여 돌아오도록 함.
	[Beebyte.Obfuscator.SkipRenameAttribute]
    public void setHeroCloseLeftInfoDlg()
    {
        // Acts only in the hero equip flow, where equipDlgObj exists. The field is not cleared
        // here; once the object is destroyed, Unity's overloaded null check makes later
        // mainAcceInfoObj != null tests false.
        if (equipDlgObj != null)
        {
            if (mainAcceInfoObj != null)
            {
                Destroy(mainAcceInfoObj);
            }            
        }
    }
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
    public void setHeroCloseRightUpDlg(bool refreshchk = false)
    {
        if (equipDlgObj != null)
        {
            // Shrinks the upgrade panel and destroys it on completion, while the equip list scales
            // back up in the same 0.3 seconds.
            iTween.ScaleTo(acceUpObj, iTween.Hash("x", 0.01f, "y", 0.01f, "islocal", true, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "upDlgScaleDownComplete"));

            // refreshchk true shows the list again without reloading its items.
            StartCoroutine(delayShowEqupiDlg(refreshchk));
            iTween.ScaleTo(equipDlgObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));
        }
    }

    IEnumerator delayShowEqupiDlg(bool refreshchk = false)
    {
        // The 0.3 second wait matches the shrink time of the closing panel, so the list reappears
        // only after the right slot is empty.
        yield return new WaitForSeconds(0.3f);
        equipDlgObj.SetActive(true);

        if (!refreshchk)
        {
            // Refreshes the items and then requests a load, so the list reflects any equip or
            // upgrade change made while it was hidden.
            equipDlgObj.GetComponent<UnitAcceAddDialog>().refreshItems();
            equipDlgObj.GetComponent<UnitAcceAddDialog>().requestLoad();
        }
    }


    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void setHeroCloseRightInfoDlg()
    {
        // Does nothing unless the second info panel exists and is active.
        if (secondAcceInfoObj != null && secondAcceInfoObj.activeInHierarchy)
        {
            iTween.ScaleTo(secondAcceInfoObj, iTween.Hash("x", 0.01f, "y", 0.01f, "islocal", true, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "rightInfoScaleDownComplete"));

            StartCoroutine(delayShowAfterOn());
            // setLeftPanel runs at once, while the list itself is shown and all selections are
            // reset only after the 0.3 second shrink.
            equipDlgObj.GetComponent<UnitAcceAddDialog>().setLeftPanel();
        }
    }

    IEnumerator delayShowAfterOn()
    {
        yield return new WaitForSeconds(0.3f);
        equipDlgObj.SetActive(true);
        equipDlgObj.GetComponent<UnitAcceAddDialog>().resetAllSelect();
    }


    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void setHeroCloseRightGrindDlg()
    {


        if (grindDlgObj != null)
        {
            if (grindDlgObj.activeInHierarchy)
            {
                iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 0.01f, "y", 0.01f, "islocal", true, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "rightGrindScaleDownComplete"));

                // Unlike the other close paths, the list is shown again at once instead of after a
                // delay, and it is reloaded immediately.
                equipDlgObj.SetActive(true);
                iTween.ScaleTo(equipDlgObj, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f));

                equipDlgObj.GetComponent<UnitAcceAddDialog>().refreshItems();
                equipDlgObj.GetComponent<UnitAcceAddDialog>().requestLoad();

                if (mainAcceInfoObj != null)
                {
                    // The main panel's buttons are refreshed, as a grind change may alter what
                    // they allow.
                    mainAcceInfoObj.GetComponent<InvenAcceInfoDialog>().refreshButton();
                }        
            }
        }


    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void rightInfoScaleDownComplete()
    {
        // oncomplete target for the second info panel's shrink; clearing the field lets a new one
        // be opened.
        Destroy(secondAcceInfoObj);
        secondAcceInfoObj = null;
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void rightGrindScaleDownComplete()
    {
        // oncomplete target shared by both grind close paths; clearing the field lets a new grind
        // panel be opened.
        Destroy(grindDlgObj);
        grindDlgObj = null;
    }
}
