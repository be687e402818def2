/*
 * Runs a horizontal banner carousel with one indicator button per banner. init creates a banner
 * prefab and a button for each model, lays the banners 860 units apart and moves to the first one.
 * moveToIndex tweens the shared parent so the chosen banner sits at x 0, and it marks only that
 * banner's button as selected. A 10 second coroutine, held in currentCoroutine, advances the index
 * and wraps around. A button click restarts that timer before it jumps.
 */
using System.Collections;
using UnityEngine;

public class PackageShopBannerController : MonoBehaviour
{	
	private PackageShopDialog parentDialog;
	
	private GameObject bannerParentObj;
	private GameObject buttonParentObj;
	
	/// <summary>
	/// This is the same list object the dialog passes in, and init removes models whose prefab
	/// fails to load, so the caller's list shrinks too.
	/// </summary>
	private BetterList<PackageShopBannerModel> bannerModelList;
	
	private BetterList<PackageShopBannerItemManager> bannerItemList;
	private BetterList<PackageShopBannerButtonManager> bannerButtonList;
	
	/// <summary>
	/// Only one auto-rotate timer is tracked here, and each start first stops the stored one so
	/// that timers do not stack.
	/// </summary>
	private Coroutine	currentCoroutine;
	private int 		currentIndex;
	
	private bool canMove = true;
	
	void Awake()
	{
		bannerParentObj = transform.FindChild( "BannerPoster/moveObj" ).gameObject;
		buttonParentObj = transform.FindChild( "BannerPoster/bannerButtonPanel" ).gameObject;
	}
	
	public void init( PackageShopDialog parentDialog, BetterList<PackageShopBannerModel> modelList )
	{
		this.parentDialog = parentDialog;
		bannerModelList = modelList;
		
		bannerItemList = new BetterList<PackageShopBannerItemManager>();
		bannerButtonList = new BetterList<PackageShopBannerButtonManager>();
		
		// Banners and buttons are added only for models whose prefab loads, so the index i passed
		// to a button matches its banner's position in bannerItemList.
		for(int i=0; i<bannerModelList.size; ++i)
		{
			PackageShopBannerModel model = bannerModelList[i];
			
			GameObject prefab = ResourceFactory.Load( "prefabs/PackageShop/" + model.prefabName ) as GameObject;
			if(prefab != null)
			{
				PackageShopBannerItemManager manager  = NGUITools.AddChild(bannerParentObj, prefab).GetComponent<PackageShopBannerItemManager>();
				PackageShopBannerButtonManager buttonManager = NGUITools.AddChild(buttonParentObj, ResourceFactory.Load( "prefabs/PackageShop/bannerButton" ) as GameObject).GetComponent<PackageShopBannerButtonManager>();
				
				manager.init( this, model );
				buttonManager.init( this, i );
				
				bannerItemList.Add( manager );
				bannerButtonList.Add( buttonManager );
				
				// Banners sit 860 units apart. Buttons end at x 400 and are spaced 50 apart to the
				// left, so with 3 banners the buttons land at 300, 350 and 400.
				manager.transform.localPosition = new Vector3( 860 * i, 0.0f, 0.0f );
				int reverseIdx = bannerModelList.size - i- 1;
				buttonManager.transform.localPosition = new Vector3( 400 - reverseIdx*50, 0.0f, 0.0f );
			}
			else
			{
				// Removing at i and stepping i back makes the loop revisit slot i, which now holds
				// the next model.
				bannerModelList.RemoveAt( i );
				--i;
			}
		}
		
		if(bannerModelList != null
			&& bannerModelList.size > 0)
		{
			moveToIndex( 0 );
		}
		
		// Stopping an earlier timer lets init run again without two rotations at once.
		if(currentCoroutine != null)
		{
			StopCoroutine( currentCoroutine );
			currentCoroutine = null;
		}
		
		currentCoroutine = StartCoroutine( delayAutoBannerRotate() );
	}
	
	private void moveToIndex( int targetIndex )
	{
		// Out-of-range indices are ignored, which also covers an empty banner list.
		if(targetIndex >= 0
			&& targetIndex < bannerItemList.size)
		{
			currentIndex = targetIndex;
			// Moving the parent to minus 860 times the index puts that banner at local x 0. For
			// example, index 2 moves the parent to -1720 to cancel the banner's 1720. The 0.3 s
			// linear tween matches the lock time in delayRecoverCanMove.
			iTween.MoveTo( bannerParentObj, iTween.Hash( "x", 860*targetIndex*-1, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear ) );
		
			for(int i=0; i<bannerButtonList.size; ++i)
			{
				if(i == targetIndex)
					bannerButtonList[i].setSelected( true );
				else
					bannerButtonList[i].setSelected( false );
			}
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void bannerButtonClickedCallback( int idx )
	{
		// Restarting the timer gives a manually chosen banner a full 10 seconds before
		// auto-advance, and canMove stays false for the 0.3 s the tween takes.
		canMove = false;
		
		if(currentCoroutine != null)
		{
			StopCoroutine( currentCoroutine );
			currentCoroutine = null;
		}
		
		currentCoroutine = StartCoroutine( delayAutoBannerRotate() );
		StartCoroutine( delayRecoverCanMove() );
		moveToIndex( idx );
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void dragToLeftCallback()
	{
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void dragToRightCallback()
	{
	}
	
	private IEnumerator delayRecoverCanMove()
	{
		yield return new WaitForSeconds( 0.3f );
		
		canMove = true;
	}
	
	private IEnumerator delayAutoBannerRotate()
	{
		yield return new WaitForSeconds( 10.0f );
		
		// Wraps from the last banner back to 0, so with 3 banners the order is 0, 1, 2, 0.
		int idx = currentIndex;
		if(idx == bannerItemList.size-1)
			idx = 0;
		else
			idx += 1;
		
		moveToIndex( idx );
		
		// The routine replaces itself with a fresh copy, so rotation repeats every 10 seconds
		// until something restarts or stops it.
		if(currentCoroutine != null)
		{
			StopCoroutine( currentCoroutine );
			currentCoroutine = null;
		}
		
		currentCoroutine = StartCoroutine( delayAutoBannerRotate() );
	}
}
