/*
 * Shows a popup with a buff's name and localized description, taken from a unit's stat row. It
 * picks one of three buff ids and, in the apo_buf1 branch, fits two background sprites around the
 * text. Awake caches the labels and sprites, so initBufInfo relies on it having run.
 */
using UnityEngine;
using EVNEREN;

public class SpecialHeroBufCommentPopUp : MonoBehaviour
{
	private UILabel titleLabel;
	private UILabel contentLabel;
	private UISprite bg1Sprite;
	private UISprite bg2Sprite;
	public void initBufInfo(UnitBaseStatModel stat,bool isCommonBuf = false)
	{
		// apo_buf1 decides the branch: isCommonBuf shows apo_buf1, and otherwise apo_buf2 is shown
		// if it is set. When apo_buf1 is set, isCommonBuf is false and apo_buf2 is empty, the
		// labels are left unchanged.
		if(!string.IsNullOrEmpty(stat.apo_buf1))
		{
			if(isCommonBuf)
			{
				var bufConpnetData = ServerData.bufid2BufComponentDataHash[stat.apo_buf1] as BufCompnentData;
				titleLabel.text = bufConpnetData.name;
				contentLabel.text = Lang.getString(bufConpnetData.desc);
				if(!string.IsNullOrEmpty(contentLabel.text))
				{
					// The backgrounds grow from the measured text. For example, a printed width of
					// 200 and a height of 40 give bg1 235x90 and bg2 230x85, leaving bg2 slightly
					// inside bg1.
					var contentWith =  (int)contentLabel.printedSize.x;
					var contentHeigh = contentLabel.height;
					bg1Sprite.height = contentHeigh + 50;
					bg2Sprite.height = contentHeigh + 45;
					bg1Sprite.width = contentWith + 35;
					bg2Sprite.width = contentWith + 30;
				}
			}
			else if(!string.IsNullOrEmpty(stat.apo_buf2))
			{
				var bufConpnetData = ServerData.bufid2BufComponentDataHash[stat.apo_buf2] as BufCompnentData;
				titleLabel.text = bufConpnetData.name;
				contentLabel.text = Lang.getString(bufConpnetData.desc);
				if(!string.IsNullOrEmpty(contentLabel.text))
				{
					var contentWith =  (int)contentLabel.printedSize.x;
					var contentHeigh = contentLabel.height;
					bg1Sprite.height = contentHeigh + 50;
					bg2Sprite.height = contentHeigh + 45;
					bg1Sprite.width = contentWith + 35;
					bg2Sprite.width = contentWith + 30;
				}
			}
		}
		else if(!string.IsNullOrEmpty(stat.apo_buf3))
		{
			// Only reached when apo_buf1 is empty, and this branch sets the labels but leaves the
			// background sizes as they were.
			var bufConpnetData = ServerData.bufid2BufComponentDataHash[stat.apo_buf3] as BufCompnentData;
			titleLabel.text = bufConpnetData.name;
			contentLabel.text = Lang.getString(bufConpnetData.desc);
		}
	}
	
	
	[Beebyte.Obfuscator.SkipRename]
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
	
	#region //初始化
	void Awake ()
	{
		// These child names must match the popup's hierarchy, because FindChild returns null for a
		// missing child and the following call then throws.
		titleLabel = transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();
		contentLabel = transform.FindChild("DescLabel").gameObject.GetComponent<UILabel>();
		bg1Sprite = transform.FindChild("bg1").GetComponent<UISprite>();
		bg2Sprite = transform.FindChild("bg2").GetComponent<UISprite>();
	}
	#endregion
}
