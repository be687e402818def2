/*
 * Shows one banner's localized image by enabling exactly one language child under ImageLabel,
 * chosen from the server language number. The banner controller calls init once for each banner it
 * creates.
 */
using UnityEngine;

public class PackageShopBannerItemManager : MonoBehaviour
{
	private PackageShopBannerModel model;
	
	private PackageShopBannerController parentController;
	
	/// <summary>
	/// Awake needs all seven children at ImageLabel/kr, en, jp, de, fr, th and tw. If one is
	/// missing, FindChild returns null and Awake throws.
	/// </summary>
	private GameObject kr;
	private GameObject en;
	private GameObject jp;
	private GameObject de;
	private GameObject fr;
	private GameObject th;
	private GameObject tw;
	
	void Awake()
	{
		kr = transform.FindChild( "ImageLabel/kr" ).gameObject;
		en = transform.FindChild( "ImageLabel/en" ).gameObject;
		jp = transform.FindChild( "ImageLabel/jp" ).gameObject;
		de = transform.FindChild( "ImageLabel/de" ).gameObject;
		fr = transform.FindChild( "ImageLabel/fr" ).gameObject;
		th = transform.FindChild( "ImageLabel/th" ).gameObject;
		tw = transform.FindChild( "ImageLabel/tw" ).gameObject;
	}
	
	public void init( PackageShopBannerController parentManager, PackageShopBannerModel model )
	{
		parentController = parentManager;
		this.model = model;
		
		// Every child is hidden first so that only the one picked below stays visible.
		kr.SetActive( false );
		en.SetActive( false );
		jp.SetActive( false );
		de.SetActive( false );
		fr.SetActive( false );
		th.SetActive( false );
		tw.SetActive( false );
		
		switch(EVNEREN.ServerData.lang)
		{
		case 7:					// kr
			kr.SetActive( true );
			break;
		case 86:
			en.SetActive( true );
			break;
		// Both 2 and 15 show the tw image, and any number not listed falls back to en.
		case 2:
			tw.SetActive( true );
			break;
		case 15:
			tw.SetActive( true );
			break;
		case 6:
			jp.SetActive( true );
			break;
		case 25:
			fr.SetActive( true );
			break;
		case 23:
			de.SetActive( true );
			break;
		case 16:
			th.SetActive( true );
			break;
		default:
			en.SetActive( true );
			break;
		}
	}
}
