/*
 * Drives one slot of the accessory upgrade dialog, showing either an accessory or a stack of gems.
 * init or gemInit must run before the first click, because both set the parent dialog that every
 * later click, long press and tween calls back into. A short press toggles selection and,
 * depending on the dialog's mode, registers the item, the stone or the single compose item with
 * the parent. Once the tutorial is complete, holding the press past ServerData.LONG_PRESS_DELAY
 * instead asks the parent to show the accessory's option panel. upgradeTweenStart spawns a flying
 * copy whose finishing message returns to tweenCompleteCallback, which notifies the parent and
 * destroys this slot.
 */
using UnityEngine;
using EVNEREN;

public class InvenAcceItemButton : MonoBehaviour
{
    /// <summary>
    /// Owning dialog, assigned by init or gemInit and null before either runs.
    /// </summary>
    private InvenAcceUpDialog unitAcceUpParent;  // 유닛악세업
    // 버튼내부
    private UISprite itemSprite;
    private UISprite teduri;
    private UISprite starSprite;
    // 보석 다중선택 기능용
    private string gemItemId;
    /// <summary>
    /// Stack size shown while the slot is not selected; for the upgrade stone, Update shows the
    /// parent's live count while it is selected.
    /// </summary>
    private int gemCount; // 사용개수
    private bool isGemButton;
    /// <summary>
    /// Null for empty slots and for gem slots, so only accessory slots carry a model into the
    /// option panel or the tween's grade.
    /// </summary>
    public InvenAccessoryModel accModel {
        get; set;
    }
    // 버튼 레벨
    private UILabel levelLabel;
    private UILabel gemCountLabel;
    // 상태
    public bool isSelect;
    private GameObject selecteSprite;
    // 디테일보기 용
    private bool isPress = false;			
	private float pressTime = 0f;
	/// <summary>
	/// Reference position captured in Awake and refreshed whenever a drag cancels the press.
	/// </summary>
	private Vector3 currentPosition;
    // 강화석여부
    private bool isAcceUpGem;
    /// <summary>
    /// Caches child widgets by hierarchy name, so renaming any of these children in the prefab ends
    /// in a null reference here.
    /// </summary>
    private void Awake() {
        Transform t = transform;

        Transform spritBG = t.FindChild("SpriteBG");
        itemSprite = spritBG.FindChild("itemSprite").GetComponent<UISprite>();
        teduri = spritBG.FindChild("Sprite_outline").GetComponent<UISprite>();
        starSprite = t.FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();

        Transform labelPanel = transform.FindChild("LabelPanel");
        levelLabel = labelPanel.FindChild("Level").GetComponent<UILabel>();
        gemCountLabel = labelPanel.FindChild("gemCount").GetComponent<UILabel>();

        selecteSprite = t.FindChild("SelectPanel").gameObject;

        currentPosition = transform.localPosition;
        isSelect = false;

    }
    /// <summary>
    /// Fills the slot from a model; a model whose itemid is null yields an empty slot whose
    /// accModel is cleared.
    /// </summary>
    public void init(InvenAccessoryModel model, InvenAcceUpDialog unitAcceParent)
    {
        unitAcceUpParent = unitAcceParent;
        accModel = model;
        if (model.itemid != null)
        {
            itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
            // Sprite names append the grade to the id, so id X at grade 3 gives "X3"; the star
            // follows the same pattern.
            itemSprite.spriteName = model.itemid + model.grade;
            starSprite.spriteName = "Star" + model.grade;
            // Levels at or above ServerData.ACCESSORYMAXLEVEL read "MAX"; lower ones read, for
            // example, "+7" for level 7.
            if (model.level >= ServerData.ACCESSORYMAXLEVEL) {
                levelLabel.text = "MAX";  // 최대값이면 맥스 표시 ( 하드코딩된 수치임 )
            }
            else {
                levelLabel.text = "+" + model.level;
            }
            teduri.spriteName = ServerData.getItemGradeFrame(model.itemid); // 등급에맞는프레임
        }
        else
        {
            accModel = null;  // 추가위해 nul
            itemSprite.spriteName = "default";  // 눈빠짐 방지
            levelLabel.text = string.Empty;
        }
        // Marks the slot as an accessory so clicked and upgradeTweenStart take their accessory
        // branches.
        isGemButton = false;
    }
    /// <summary>
    /// Turns the slot into a gem stack: no model, star hidden, count label shown.
    /// </summary>
    public void gemInit(InvenAcceUpDialog unitAcceParent,string itemId,int count) {
        unitAcceUpParent = unitAcceParent;
        accModel = null;
        gemItemId = itemId;
        gemCount = count;
        // Only this id marks the slot as the upgrade stone whose label Update keeps in sync.
        if (itemId.Equals("E5005")) {
            isAcceUpGem = true;
        }
        itemSprite.atlas = ServerData.changeStringToAtlas(gemItemId);
        itemSprite.spriteName = gemItemId;
        starSprite.gameObject.SetActive(false);
        levelLabel.text = string.Empty;
        gemCountLabel.gameObject.SetActive(true);
        gemCountLabel.text = count.ToString();
        isGemButton = true;
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
	private void press() {
		isPress = true;
		pressTime = 0;	
	}
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void release()
    {
        // A release before LONG_PRESS_DELAY counts as a click; after a long press Update has
        // already cleared isPress, so nothing happens.
        if (isPress && pressTime < ServerData.LONG_PRESS_DELAY)
        {
            clicked();
            resetPress();
        }
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void OnDrag(Vector2 delta) {
		// Compares the drag delta's y against currentPosition.y plus or minus 5; beyond that the
		// pending press is cancelled, so the drag neither clicks nor opens the option panel.
		if ( delta.y >= currentPosition.y +5.0f || 
		   	delta.y <= currentPosition.y-5.0f)
		{
			resetPress();
			currentPosition = this.transform.localPosition;
		}
	}
    private void setUpGemLabel(int count) {
        gemCountLabel.text = count.ToString();
    }
    private void Update()
    {
        // Upgrade-stone slots only refresh their label and skip long-press handling: selected
        // shows the parent's acceUpstoneCount, otherwise the slot's own gemCount.
        if (isAcceUpGem == true) {
            if (isSelect == true) {
                setUpGemLabel(unitAcceUpParent.acceUpstoneCount);
            }
            else {
                setUpGemLabel(gemCount);
            }
            return;
        }
        // The timer runs only after the tutorial is complete; reaching LONG_PRESS_DELAY opens the
        // option panel once and clears isPress, so the later release does not click.
        if (isPress && TutorialManager.tutorialmanager.getTutorialComplete() == true)
        {
            float deltaValue = 0;

            pressTime += Time.deltaTime;

            if (pressTime >= ServerData.LONG_PRESS_DELAY ||
                deltaValue > 1.0f)
            {
                unitAcceUpParent.setOptionPanel(accModel);
                isPress = false;
            }
        }
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
	private void resetPress(){				
		isPress = false;
		pressTime = 0f;
	}
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void clicked() {
        // Clicks are ignored while the parent reports processing; isSelect flips first and is
        // flipped back if the selection is refused.
        if (!unitAcceUpParent.getIsProcessingNow()) {
            isSelect = !isSelect;
            // Upgrade mode engages the parent's button lock first; the refusal and deselect paths
            // release it here.
            if (unitAcceUpParent.type == InvenAcceUpDialog.ACC_UP_TYPE.UPGRADE) { // 강화모드
                unitAcceUpParent.SetAccUpButtonLock();
                if (isSelect) {
                    if (isGemButton == false) {
                        // A registered max-level item blocks adding more material: the selection
                        // is undone, a toast is shown and the lock is released.
                        if (unitAcceUpParent.isMaxLevelRegistered() == true) {
                            isSelect = !isSelect;
                            ServerData.showToast(Lang.getString("CL00294", false), false);
                            unitAcceUpParent.releaseButtonLock();
                            return;
                        }
                        selecteSprite.SetActive(true);
                        unitAcceUpParent.registerItemSelected(this, true);
                    }
                    else {
                        if (unitAcceUpParent.isMaxLevelRegistered() == true) {
                            isSelect = !isSelect;
                            ServerData.showToast(Lang.getString("CL00294", false), false);
                            unitAcceUpParent.releaseButtonLock();
                            return;
                        }
                        // Gem slots hand themselves to the parent as the upgrade stone instead of
                        // registering; deselecting them unregisters all stones at once.
                        unitAcceUpParent.OnUpgradeStone(this);
                    }
                } else {
                    unitAcceUpParent.releaseButtonLock();
                    selecteSprite.SetActive(false);
                    if (isGemButton == false) {
                        unitAcceUpParent.registerItemSelected(this, false);
                    }
                    else {
                        unitAcceUpParent.UnregisterUpStoneAll();
                    }
                }
                changeSelect();
            } else { // 합성모드 등급강화 특성전환
                if (isSelect)
                {
                    selecteSprite.SetActive(true);

                    if (unitAcceUpParent.composeItem != null)
                    {
                        unitAcceUpParent.composeItem.composeChangeSelect();
                    }

                    unitAcceUpParent.composeItem = this;
                    if (unitAcceUpParent.type == InvenAcceUpDialog.ACC_UP_TYPE.EVOLVE)
                    {
                        unitAcceUpParent.getEvolveNeedGold();
                    }
                    else if (unitAcceUpParent.type == InvenAcceUpDialog.ACC_UP_TYPE.TRADE)
                    {
                        unitAcceUpParent.getTradeNeedGold();
                    }
                    else
                    {
                        unitAcceUpParent.getEmptyGold();
                    }
                }
                else
                {
                    unitAcceUpParent.releaseButtonLock();
                    selecteSprite.SetActive(false);
                    // Deselecting clears the compose item and resets the gold display.
                    unitAcceUpParent.composeItem = null;
                    unitAcceUpParent.getEmptyGold();
                }
                changeSelect();
            }
        }
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void tweenCompleteCallback()
    {
        // The parent is notified before Destroy, so it still receives a live slot.
        unitAcceUpParent.tweenCompleteCallback(this);
        Destroy(this.gameObject);
    }
    public void upgradeTweenStart(Vector3 targetGlobalPos)
    {
        // The copy is placed under the parent's tween container at the item sprite's world
        // position, shifted 0.01 on z.
        GameObject parentTranform = unitAcceUpParent.getTweenItemParent();

        GameObject obj = ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemTweenItem") as GameObject;
        GameObject temp = NGUITools.AddChild(parentTranform, obj);

        Vector3 worldItemPos = itemSprite.transform.position;
        worldItemPos.z -= 0.01f;
        temp.transform.position = worldItemPos;
        // Gem slots have no model, so grade 1 is passed for the frame colour.
        if (isGemButton == false) {
            temp.GetComponent<InvenAcceItemTweenItem>().init(this.gameObject, levelLabel.text, accModel.grade,
            itemSprite.spriteName, targetGlobalPos);
        }
        else {
            temp.GetComponent<InvenAcceItemTweenItem>().init(this.gameObject, levelLabel.text, 1,
            itemSprite.spriteName, targetGlobalPos);
        }
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void changeSelect()
    {
        if (isSelect)
        {
            selecteSprite.SetActive(true);
        } else
        {
            selecteSprite.SetActive(false);
        }
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void composeChangeSelect() {
        isSelect = !isSelect;
        if (isSelect)
        {
            selecteSprite.SetActive(true);
        }
        else
        {
            selecteSprite.SetActive(false);
        }
    }
    public bool getIsGemButton() {
        return isGemButton;
    }
    public string getGemItemId() {
        return gemItemId;
    }
}
