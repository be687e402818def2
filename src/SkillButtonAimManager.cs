/*
 * Skill button for aim-type units. The first press starts an aim phase with a time limit, and a
 * second press fires if the unit reports it can shoot. In auto battle, a press fires directly.
 * checkSkillOnFrame advances the aim timer. Once maxAimTime is exceeded, it cancels the aim, adds
 * a one-second cool delay and shows a "too late" popup.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]

public class SkillButtonAimManager : SkillButtonManager
{
	private UnitAimManager aimTarget;
	private bool isAimStarted;
	private float aimTime;
	private float maxAimTime;
	
	protected override void checkSkillOnFrame()
	{
		if(isAimStarted)
		{
			float deltaTime = Time.deltaTime;
			if(aimTarget.getBattle().Speed2Battle)
			{
				// In double-speed battles the timer grows by 0.8 of each frame delta. For example,
				// a limit of 3 then needs 3.75 seconds' worth of Time.deltaTime.
				deltaTime = deltaTime * 0.8f;
			}
			aimTime += deltaTime;
			if(maxAimTime<aimTime)
			{
				cancelTooLateSkill();
			}
		}
	}
	
	public override void setUnitManager(UnitManager unitManager,float coolTime)
	{
		base.setUnitManager(unitManager, coolTime);
		// The unit must be a UnitAimManager; the cast is used without a check on the next line.
		aimTarget = target as UnitAimManager;
		maxAimTime = aimTarget.commonModel.maxAimTime;	
	}
	
	public void cancelSkill()
	{
		isAimStarted = false;
		isCheckSkillOnFrame = false;
		aimTime = 0;
		setButtonEffect(false);
	}
	
	public void cancelTooLateSkill()
	{
		aimTarget.cancelSkillAim();
		aimTarget.skillController.setCoolDelay(1f);	
		
		GameObject msgObj = ResourceFactory.Load("prefabs/battleInterface/controlmissalertPrefab") as GameObject;
		GameObject ins = NGUITools.AddChild(GameObject.Find("PopUp"),msgObj);
		ins.GetComponent<ControlMissAlert>().init("CL00289");
		ins.transform.localPosition = new Vector3(0f,110f,0.0f);
		
		// Clearing isAimStarted is enough to stop the timer. aimTime is reset by the next
		// showAimStart.
		isAimStarted = false;
	}
	
	public void showAimStart()
	{
		isAimStarted = true;
		isCheckSkillOnFrame = true;
		aimTime = 0;
		aimTarget.startSkillAim();
		setButtonEffect(true);
	}
	
	public void showUseSkill()
	{
		isAimStarted = false;
		isCheckSkillOnFrame = false;
		setButtonEffect(false);
	}
	
	void OnPress(bool isPressed)
	{
		if(isPressed)
		{

			if(target.skillController.IsSkillEnabledInBattle == false)
			{
				showFailMessage("CL00287");
			}
			else if(currentMana <needMana && !unitModel.isAimControlUnit)
			{
				showFailMessage("CL00285");				
			}
			else if(coolDelay>0)
			{
				showFailMessage("CL00286");
			}
			else
			{
				if(aimTarget.getBattle().AutoBattle)
				{
					if(!isAimStarted)
					{
						// In auto battle the flag is set without starting the aim timer. Further
						// presses do nothing until cancelSkill or showUseSkill clears it.
						isAimStarted = true;
						aimTarget.useSkill(1);
					}
					
				}
				else
				{
					if(isAimStarted)
					{
						if(aimTarget.canShotSkill())
						{
							showUseSkill();
							aimTarget.useSkill(1);
						}
					}
					else if(canUse())
					{
						showAimStart();
					}
				}
			}
		}
	}
	
	
}
