/*
 * Fills the text of a help popup for the domain detail dialog. It starts with a line for the
 * guild, using count and the parent's guild, or a generic line when the parent has no guild. Two
 * more lines follow, the last formatted with the parent's debuffValue.
 */
using UnityEngine;

using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarHelpManager : MonoBehaviour {

	void Awake () {
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
	}
	
	[SkipRename]
	private void close () {
		Destroy (gameObject);
	}

	private UILabel textLabel;

	public void init (int count, GuildWarDomainDetailManager parent) {

		if(!string.IsNullOrEmpty(parent.guild))
		{
			textLabel.text = LangFormatString.formatString (Lang.getString ("CL01941"), new string[]{count.ToString() ,parent.guild});
		}else{
			textLabel.text = Lang.getString ("CL02390");
		}
		
		textLabel.text += "\n" + Lang.getString("CL01942");
		textLabel.text += "\n" + LangFormatString.formatString (Lang.getString ("CL01943"), new string[]{parent.debuffValue.ToString()});
	}
}
