/*
 * Holds one quest's data, copied field by field from a JSON token, with two text fields reshaped
 * for display.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using EVNEREN;

public class QuestModel
{
	public int questid;

	public int progress;

	public string accepttype;

	public int acceptcount;

	public string cleartype;

	public int clearcount;

	public int clearcondition;

	public string cleartext;

	public string title;

	public string[] ltext;

	public int ltextCount;

	public string stext;

	public int gold;

	public int cash;

	public string reward1;

	public string reward2;

	public string reward3;

	public int reward1count;

	public int reward2count;

	public int reward3count;

	public int shortCutStageNum;

	public bool isAccept;

	public bool acceptable;

	/// <summary>
	/// A null token only logs a message and leaves every field as it was.
	/// </summary>
	public void init(JToken result)
	{
		if (result != null)
		{
			this.questid = result.Value<int>("questid");
			this.progress = result.Value<int>("progress");
			this.accepttype = result.Value<string>("accepttype");
			this.acceptcount = result.Value<int>("acceptcount");
			this.cleartype = result.Value<string>("cleartype");
			this.clearcount = result.Value<int>("clearcount");
			this.clearcondition = result.Value<int>("clearcondition");
			this.cleartext = result.Value<string>("cleartext");
			this.title = result.Value<string>("title");
			// ltext splits on '&', e.g. "a&b" gives two entries and ltextCount 2. A text with no
			// '&' gives one entry.
			this.ltext = result.Value<string>("ltext").Split(new char[]
			{
				'&'
			});
			this.ltextCount = this.ltext.Length;
			this.stext = result.Value<string>("stext");
			this.gold = result.Value<int>("gold");
			this.cash = result.Value<int>("cash");
			this.reward1 = result.Value<string>("reward1");
			this.reward2 = result.Value<string>("reward2");
			this.reward3 = result.Value<string>("reward3");
			this.reward1count = result.Value<int>("reward1count");
			this.reward2count = result.Value<int>("reward2count");
			this.reward3count = result.Value<int>("reward3count");
			// The JSON key "shortcut" fills shortCutStageNum.
			this.shortCutStageNum = result.Value<int>("shortcut");
			// A JSON value of exactly 1 means true, and any other number means false. The same
			// holds for acceptable below.
			if (result.Value<int>("isAccept") == 1)
			{
				this.isAccept = true;
			}
			else
			{
				this.isAccept = false;
			}
			if (result.Value<int>("acceptable") == 1)
			{
				this.acceptable = true;
			}
			else
			{
				this.acceptable = false;
			}
			// Runs after stext is read above, turning each '|' into a line break, so "a|b" shows
			// as two lines.
			this.stext = this.stext.Replace("|", "\n");
		}
		else
		{
			CCLog.Log("questdata is null");
		}
	}
}
