/*
 * Shows cutscene dialogue one line at a time. init runs once per line: it places or reuses a
 * character illustration, updates the name and text labels with fades, and sets the current
 * speaker's illustration apart in depth. Illustrations are kept in illustList and found by
 * GameObject name, which is set to the model's illustkey, so gray, recovery and illustSub act on
 * the illustration added under the same key. While the manager reports double speed, Update
 * advances lines by itself using unscaled real time. Otherwise clicks are forwarded to the
 * manager.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

[Beebyte.Obfuscator.Skip()]
public class CutSceneDialogManager : MonoBehaviour
{
	private CutSceneManager manager;
	
	private UIPanel mainPanel;
	private Transform labelPanel;
	private Transform leftAnimPanel;
	private Transform rightAnimPanel;
	
	private UILabel textLabel;
	private UILabel nameLabel;

	/// <summary>
	/// Illustrations on screen, each named with the illustkey it was created for. A new key adds an
	/// entry, and a repeated key reuses the existing one.
	/// </summary>
	private BetterList<GameObject> illustList;
	
	/// <summary>
	/// Real-time clock reading from the last auto-advance check. Elapsed time is measured in
	/// unscaled seconds, so Time.timeScale does not change the auto-advance pace.
	/// </summary>
	private float previousAutoNextRealTime;
	/// <summary>
	/// Unscaled seconds gathered toward AUTO_NEXT_DELAY. Awake resets it to 0, overriding this
	/// initializer.
	/// </summary>
	private float autoNextDelta = 1.0f;
	private float AUTO_NEXT_DELAY = 2.0f;
	/// <summary>
	/// Set once auto-advance has fired, so it fires a single time until setAutoNextClick or
	/// refreshSpeed clears it.
	/// </summary>
	private bool isAutoNextClicked;
	
	public void init(CutSceneModel model, CutSceneManager manager)
	{
		this.manager = manager;
		
		gameObject.SetActive(true);
		illustAdd(model);
		setText(model);
		illustDepth(model.illustkey);
	}
	
	
	/// <summary>
	/// Restarts the countdown part way through: with delta 1.0 and delay 2.0, the next auto-advance
	/// comes after about 1 second of real time.
	/// </summary>
	public void setAutoNextClick()
	{
		autoNextDelta = AUTO_NEXT_DELAY - 1.0f;
		previousAutoNextRealTime = Time.realtimeSinceStartup;
		
		isAutoNextClicked = false;
	}
	
	/// <summary>
	/// Restarts the countdown at 0.3, so the next auto-advance comes after about 1.7 seconds. Like
	/// setAutoNextClick, it also resets the reference time, so elapsed time counts from this call.
	/// </summary>
	public void refreshSpeed()
	{
		autoNextDelta = 0.3f;
		previousAutoNextRealTime = Time.realtimeSinceStartup;
		
		isAutoNextClicked = false;
	}
	
	/// <summary>
	/// The countdown runs only while the manager is in double speed and has not yet auto-advanced.
	/// The reference time is updated only inside that branch.
	/// </summary>
	void Update()
	{
		if(!isAutoNextClicked)
		{
		if(manager.getIsDoubleSpeed())
		{
			float realTime = Time.realtimeSinceStartup;
			float realDeltaTime = realTime - previousAutoNextRealTime;
			previousAutoNextRealTime = realTime;
			
			autoNextDelta += realDeltaTime;
			
			// Example: starting from refreshSpeed at 0.3, frames of 0.5 s real time reach 1.8
			// after three frames and 2.3 after four, so the callback fires on the fourth.
			if(autoNextDelta >= AUTO_NEXT_DELAY)
			{
				manager.autoNextCallback();
				isAutoNextClicked = true;
			}
			
		}
		}
	}
	
	public void fadeIn()
	{
		mainPanel.alpha = 0.0f;
		TweenAlpha.Begin(gameObject,0.3f,1.0f);
	}
	/// <summary>
	/// The object is activated first because Unity does not start coroutines on an inactive
	/// GameObject.
	/// </summary>
	public void illustSubInit(CutSceneModel model)
	{
		gameObject.SetActive(true);
		
		StartCoroutine(illustSub(model));
	}
	/// <summary>
	/// Replacing illustList with an empty list means later lookups by illustkey find nothing, and
	/// illustAdd builds fresh illustrations.
	/// </summary>
	public void hideDialog()
	{
		ServerData.deleteItem(leftAnimPanel.gameObject);
		ServerData.deleteItem(rightAnimPanel.gameObject);
		
		illustList = new BetterList<GameObject>();
		gameObject.SetActive(false); 
	
	}
	
	
	/// <summary>
	/// Tints the skeleton of the illustration named by illustkey black. Hero illustrations keep the
	/// skeleton under Panel, and battle unit prefabs keep it under animMon/anim. Nothing happens if
	/// no illustration has that key.
	/// </summary>
	public void gray(CutSceneModel model)
	{
		GameObject grayObj = null;
		for(int i=0 ; i<illustList.size; i++)
		{
			if(illustList[i].name.CompareTo(model.illustkey)==0)
			{
				grayObj = illustList[i];
				break;
			}
		}	
		
		if(grayObj!=null)
		{
			SkeletonAnimation anim=null;
			if(grayObj.transform.FindChild("Panel")!=null)
			{
				anim = grayObj.transform.FindChild("Panel").FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>();					
			}else
			{
				anim = grayObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();			
			}
			
			anim.skeleton.R = 0;
			anim.skeleton.G = 0;
			anim.skeleton.B = 0;
		}
	}
	
	
	/// <summary>
	/// Reverses gray by setting the same skeleton's tint back to (1, 1, 1).
	/// </summary>
	public void recovery(CutSceneModel model)
	{
		GameObject grayObj = null;
		for(int i=0 ; i<illustList.size; i++)
		{
			if(illustList[i].name.CompareTo(model.illustkey)==0)
			{
				grayObj = illustList[i];
				break;
			}
		}	
		
		if(grayObj!=null)
		{
			SkeletonAnimation anim=null;
			if(grayObj.transform.FindChild("Panel")!=null)
			{
				anim = grayObj.transform.FindChild("Panel").FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>();					
			}else
			{
				anim = grayObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();			
			}
			anim.skeleton.R = 1.0f;
			anim.skeleton.G = 1.0f;
			anim.skeleton.B = 1.0f;
		}
	}
	
	
	
	/// <summary>
	/// Removes one illustration. It slides 50 units further from the centre while its skeleton
	/// alpha tween runs, and after 0.3 seconds it is taken out of illustList and destroyed.
	/// </summary>
	private IEnumerator illustSub(CutSceneModel model)
	{
		GameObject illustObj = null;
		for(int i=0 ; i<illustList.size; i++)
		{
			if(illustList[i].name.CompareTo(model.illustkey)==0)
			{
				illustObj = illustList[i];
				break;
			}
		}
		if(illustObj!=null)
		{
			Vector3 toValue = Vector3.zero;
			
			// Example: x = -200 targets -250 and x = 120 targets 170, so the slide always moves
			// away from x = 0.
			if(illustObj.transform.localPosition.x < 0)
			{
				toValue.x = illustObj.transform.localPosition.x - 50;
			}else
			{
				toValue.x = illustObj.transform.localPosition.x + 50;
			}
			toValue.y = illustObj.transform.localPosition.y;
			toValue.z = illustObj.transform.localPosition.z;
			
			SkeletonAnimation ani = illustObj.GetComponentInChildren<SkeletonAnimation>();
			// The slide and alpha tween run only when a SkeletonAnimation is found, but removal
			// after the wait happens either way.
			if(ani != null)
			{
				TweenSkeletonAlpha skelAlpha = ani.gameObject.AddComponent<TweenSkeletonAlpha>();
				if(skelAlpha != null){
					skelAlpha.init(0.2f,false,false);
					iTween.MoveTo(illustObj, iTween.Hash("x", toValue.x, "islocal", true, "time", 0.2f,"easetype",  iTween.EaseType.easeOutSine));
				}
			}
		}
		yield return new WaitForSeconds(0.3f);
		illustList.Remove(illustObj);
		Destroy(illustObj);
	}
	
	/// <summary>
	/// Adds the illustration for a line, or only moves and rescales an existing one with the same
	/// illustkey. A prefab name of "none" leaves the illustrations unchanged for this line.
	/// </summary>
	private void illustAdd(CutSceneModel model)
	{
		if(model.dialogillustPrefab.CompareTo("none") != 0)
		{
		
			bool illustadded = false;
			GameObject illustadd = null;
			
			for(int i=0; i<illustList.size;i++)
			{
				if(illustList[i].name.CompareTo(model.illustkey)==0)
				{
					illustadded = true;
					illustadd = illustList[i];
					break;	
				}
			}
			
			GameObject pivot = null;
			if(!illustadded)
			{
				if( model.dialogillustPrefab != null && model.dialogillustPrefab.Length > 0)
				{
					
					bool isMovLeft = false;
					// Only "right" uses the right panel. "left", null and any other value use the
					// left panel and the left entry effect.
					if( model.dialogpivot != null &&  model.dialogpivot.CompareTo("left")==0 )
					{
						pivot = leftAnimPanel.gameObject;
						isMovLeft = true;
					}else if( model.dialogpivot != null &&  model.dialogpivot.CompareTo("right")==0 )
					{
						pivot = rightAnimPanel.gameObject;
					}else
					{
						pivot = leftAnimPanel.gameObject;
						isMovLeft = true;
					}
					
					GameObject child=null;
					
					// isillust 1 loads a hero illustration prefab. Any other value loads a battle
					// unit prefab and builds a ground and side effect under it. In both branches
					// "hero" stands for ServerData.firstHero.
					if( model.isillust == 1){
						
						if(model.dialogillustPrefab.CompareTo("hero") == 0)
						{
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/Heroillust/"+ServerData.firstHero) as GameObject);
							child.GetComponentInChildren<UnityEngine.MeshRenderer>().sortingOrder = 2;
						}else
						{
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/Heroillust/"+model.dialogillustPrefab) as GameObject);
							child.GetComponentInChildren<UnityEngine.MeshRenderer>().sortingOrder = 2;
						}
						
					}else
					{
		
						if(model.dialogillustPrefab.CompareTo("hero") == 0)
						{
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/battle/UNIT/"+ServerData.firstHero) as GameObject);
						}else if(model.dialogillustPrefab.CompareTo("littlehero") == 0)
						{
							// Maps certain firstHero values to an NPC unit prefab name.
							string littleHeroImg="";
													
							if(ServerData.firstHero.CompareTo("L003")==0)
							{
								littleHeroImg="IN_NPC_6_2";
							}else if(ServerData.firstHero.CompareTo("L007")==0)
							{
								littleHeroImg="IN_NPC_6_2";
							}else if(ServerData.firstHero.CompareTo("L008")==0)
							{
								littleHeroImg="IN_NPC_5_1";
							}else if(ServerData.firstHero.CompareTo("L010")==0)
							{
								littleHeroImg="IN_NPC_5_1";
							}
							
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/battle/UNIT/"+littleHeroImg) as GameObject);						
						}else if(model.dialogillustPrefab.Contains("IN_NPC"))
						{
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/battle/UNIT/"+model.dialogillustPrefab) as GameObject);												
						}else
						{
							// Other names are keys into unitidGrade2UnitBaseStatModelHash, and the
							// model found there supplies the prefab name.
							UnitBaseStatModel unitModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[model.dialogillustPrefab];
							child = NGUITools.AddChild(pivot,ResourceFactory.Load("prefabs/battle/UNIT/"+unitModel.prefabs) as GameObject);
						}
						child.GetComponentInChildren<UnityEngine.MeshRenderer>().sortingOrder = 2;
						
						GameObject heroGround = NGUITools.AddChild(child,ResourceFactory.Load("prefabs/Cutscene/heroGroundPrefab") as GameObject);
						heroGround.transform.localPosition = new Vector3(0, -88 , 0);
						
						if(isMovLeft)
						{
							NGUITools.AddChild(heroGround,ResourceFactory.Load("prefabs/Cutscene/leftEffectPrefab") as GameObject);
						}else
						{
							NGUITools.AddChild(heroGround,ResourceFactory.Load("prefabs/Cutscene/rightEffectPrefab") as GameObject);
						}
						
						
						
						// Moves the whole copied unit onto layer 12 and strips its UnitManager
						// component.
						ServerData.SetLayerRecursively(child,12);
						Destroy(child.GetComponent<UnitManager>());
						
						SkeletonAnimation anim = child.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
						// A named animation plays with animroof as its loop flag, and a
						// non-looping one is followed by a looping "stand". With no name given,
						// "stand" loops.
						if(model.animname != null && model.animname.Length > 0)
						{
							anim.state.SetAnimation(0,model.animname,model.animroof);
							if(!model.animroof)
							{
								anim.state.AddAnimation(0,"stand",true,0);
							}	
						}else
						{
							anim.state.SetAnimation(0,"stand",true);
						}
					}
						
					child.transform.localPosition  = new Vector3(model.dialogillustX,model.dialogillustY,model.dialogillustZ);
						
					// x keeps the sign of dialogillustScale, so a negative value mirrors the
					// illustration, while y uses its absolute value: -1.2 gives scale (-1.2, 1.2,
					// 1).
					float cale = model.dialogillustScale;
					if(cale < 0)
					{
						cale *= -1;
					}
						
					child.transform.localScale = new Vector3(model.dialogillustScale,cale,1.0f);
						
					child.name = model.illustkey;
						
					illustList.Add(child);
					
					SkeletonAnimation illustAnim=null;
					illustAnim  = child.GetComponentInChildren<SkeletonAnimation>();
					
					
					if(illustAnim != null)
					{
						TweenSkeletonAlpha skelAlpha = illustAnim.gameObject.AddComponent<TweenSkeletonAlpha>();
					
						skelAlpha.init(0.4f,true,false);
						
						// The entry starts 50 units further out and slides back to dialogillustX
						// over 0.3 seconds. For example, 200 starts at 250, and -100 starts at
						// -150.
						Vector3 from = child.transform.localPosition;
						
						if(from.x > 0)
						{
							from.x += 50;
						}else
						{
							from.x -= 50;
						}
						child.transform.localPosition = from;
						
						iTween.MoveTo(child, iTween.Hash("x", model.dialogillustX, "islocal", true, "time", 0.3f,"easetype",  iTween.EaseType.easeOutSine));
					}
					
				}
				
				
			}else
			{
				// An existing illustration is repositioned and rescaled with the same sign rule,
				// but gets no entry animation.
				illustadd.transform.localPosition  = new Vector3(model.dialogillustX,model.dialogillustY,model.dialogillustZ);
				
				float cale = model.dialogillustScale;
				if(cale < 0)
				{
					cale *= -1;
				}
				illustadd.transform.localScale = new Vector3(model.dialogillustScale,cale,1.0f);
			}
			
			
		}
	}
	
	/// <summary>
	/// Sets the current speaker's illustration to z -5 and every other one to z -1, keeping x and
	/// y.
	/// </summary>
	private void illustDepth(string dialogillust)
	{
		for(int i=0 ; i<illustList.size;i++)
		{
			if(dialogillust.CompareTo(illustList[i].name)==0)
			{
				illustList[i].transform.localPosition = new Vector3(illustList[i].transform.localPosition.x,illustList[i].transform.localPosition.y,-5);
			}else
			{
				illustList[i].transform.localPosition = new Vector3(illustList[i].transform.localPosition.x,illustList[i].transform.localPosition.y,-1);	
			}
		}		
	}
	
	/// <summary>
	/// Does nothing unless both name and text are non-empty. "&amp;&amp;" in the text becomes a
	/// line break.
	/// </summary>
	private void setText(CutSceneModel model)
	{
		if(model.dialogname != null && model.dialogname.Length > 0 &&  model.dialogtext != null && model.dialogtext.Length >0)
		{
			string tempText = model.dialogtext.Replace("&&","\n");
			bool isNameChange = false;
			// Cancels a delayed text change still pending from an earlier line. Stopping by string
			// works here because that coroutine is also started by name below.
			StopCoroutine("delayChangeTextLabel");
			
			if(!nameLabel.text.Equals(model.dialogname))
			{
				// For "hero" the label shows the unitName of the model keyed by firstHero with 6
				// appended, instead of dialogname.
				if(model.dialogillustPrefab.CompareTo("hero") == 0)
				{
					UnitBaseStatModel hero = ServerData.unitidGrade2UnitBaseStatModelHash[ServerData.firstHero+6] as UnitBaseStatModel;
					
					nameLabel.text = hero.unitName;	
				}else
				{
					nameLabel.text = model.dialogname;	
				}
				
				nameLabel.alpha = 0.0f;
				TweenAlpha.Begin(nameLabel.gameObject,0.4f,1.0f);
				isNameChange = true;
			}
			
			if(!textLabel.text.Equals(tempText))
			{
				textLabel.alpha = 0.0f;
				// When the name also changed, the new text appears 0.3 seconds later, while the
				// name fades in. Otherwise it is set now and fades in over 0.2 seconds.
				if(isNameChange)
				{
					StartCoroutine("delayChangeTextLabel", tempText);
				}else
				{
					textLabel.text = tempText;	
					TweenAlpha.Begin(textLabel.gameObject,0.2f,1.0f);
				}
			}
			
			// Any value other than "left" or "right" leaves both label pivots as they were.
			if( model.dialogpivot != null &&  model.dialogpivot.CompareTo("left")==0 )
			{
				nameLabel.pivot = UIWidget.Pivot.Left;
				textLabel.pivot = UIWidget.Pivot.Left;	
			}else  if( model.dialogpivot != null &&  model.dialogpivot.CompareTo("right")==0 )
			{
				nameLabel.pivot = UIWidget.Pivot.Right;
				textLabel.pivot = UIWidget.Pivot.Right;	
			}
			
			nameLabel.transform.localPosition = new Vector3(model.dialognameX,model.dialognameY,0);
			textLabel.transform.localPosition = new Vector3(model.dialogtextX,model.dialogtextY,textLabel.transform.localPosition.z);

			// The scale is truncated to an integer font size, so 24.9 gives 24.
			textLabel.fontSize = (int)model.dialogtextScale;
		}
	}
	
	private IEnumerator delayChangeTextLabel(string newStr)
	{
		yield return new WaitForSeconds(0.3f);
		textLabel.text = newStr;	
		TweenAlpha.Begin(textLabel.gameObject,0.2f,1.0f);	
	}
	
	public void skip()
	{
		manager.skipPopUp();
	}
	
	/// <summary>
	/// In double speed Update advances lines by itself, so clicks are ignored then.
	/// </summary>
	public void clicked()
	{
		if(!manager.getIsDoubleSpeed())
		{
			manager.dialogClicked();
		}
	}
	

	/// <summary>
	/// Forwarded only while Time.timeScale is below 1.7, whereas onRelease is always forwarded.
	/// </summary>
	public void onPress()
	{
		if(Time.timeScale < 1.7f)
		{
			manager.onPress();
		}
	}
	
	public void onRelease()
	{
		manager.onRelease();	
	}

	/// <summary>
	/// Caches panels and labels by child name, and the other methods assume these children exist.
	/// illustList must be created here before init adds to it.
	/// </summary>
	void Awake()
	{
		mainPanel = GetComponent<UIPanel>();
		leftAnimPanel  = transform.FindChild("leftAnimPanel");
		rightAnimPanel = transform.FindChild("rightAnimPanel");
		labelPanel = transform.FindChild("labelPanel");
		
		textLabel = labelPanel.FindChild("textLabel").GetComponent<UILabel>();
		nameLabel = labelPanel.FindChild("nameLabel").GetComponent<UILabel>();
		
		illustList = new BetterList<GameObject>();
		
		autoNextDelta = 0;
		previousAutoNextRealTime = Time.realtimeSinceStartup;
	}

}
