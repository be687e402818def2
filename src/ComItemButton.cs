/*
 * Holds widget and flag fields for a kill-reward list entry; reward returns at once while isReward
 * is false, and init does nothing.
 */
using UnityEngine;

public class ComItemButton : MonoBehaviour
{
    private Transform labelPanelTrans;
	private UILabel nameLabel;
	private UILabel killLabel;
	private UILabel KillTitleLabel;
	private UISprite itemFaceSprite;
	private GameObject RewardButton;
	private bool isReward = false;
	private int maxkill = 0;
	
    public void reward()
    {
        if(isReward == false)
        return;
        
        
    }
        
	public void init()
	{
        
    }
}
