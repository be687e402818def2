/*
 * Holds one family mission record that setModel fills from a JSON token. Every property except
 * isReward runs its value through WINGSINUS.ServerData.xorOperateFunc when it is set and again
 * when it is read, so the private fields keep the transformed form and callers only see values
 * that have gone through the function twice. setModel first calls setValues to restore defaults,
 * then copies each JSON key into its property. The title is built from a localized string with
 * clearcount as its format argument.
 */
using UnityEngine;
using WINGSINUS = EVNEREN;

public class FamilyMissionModel
	{
		/// <summary>
		/// The field keeps the value as xorOperateFunc returned it, so code inside the class that
		/// reads _missionid directly gets that stored form and not the number that was assigned;
		/// use the property instead.
		/// </summary>
		private int _missionid;
	    public int missionid
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._missionid);
	        }
	        set 
			{
				this._missionid = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
	
	    private int _grade;
	    public int grade
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._grade);
	        }
	        set 
			{
				this._grade = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
	
	    private string _missiontypeWide;
	    public string missiontypeWide
		{
	        get 
			{   
				// Concatenating with "" always yields a string: a null result becomes an empty
				// string rather than null.
				return WINGSINUS.ServerData.xorOperateFunc(this._missiontypeWide)+"";
	        }
	        set 
			{
				this._missiontypeWide = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
		private string _missiontypeDetail;
	    public string missiontypeDetail
		{
	        get 
			{
				return WINGSINUS.ServerData.xorOperateFunc(this._missiontypeDetail)+"";
	        }
	        set 
			{
				this._missiontypeDetail = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
	    private string _cleartype;
	    public string cleartype
		{
	        get 
			{
				return WINGSINUS.ServerData.xorOperateFunc(this._cleartype)+"";
	        }
	        set 
			{
				this._cleartype = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
		private string _title;
	    public string title
		{
	        get 
			{
				return WINGSINUS.ServerData.xorOperateFunc(this._title)+"";
	        }
	        set 
			{
				this._title = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
		private int _clearcondition;
	    public int clearcondition
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._clearcondition);
	        }
	        set 
			{
				this._clearcondition = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
	
	    private string _clearconditionS;
	    public string clearconditionS
		{
	        get 
			{
				return WINGSINUS.ServerData.xorOperateFunc(this._clearconditionS)+"";
	        }
	        set 
			{
				this._clearconditionS = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
		private int _clearcount;
	    public int clearcount
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._clearcount);
	        }
	        set 
			{
				this._clearcount = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
	
	    private string _reward1;
	    public string reward1
		{
            get
            {
                return WINGSINUS.ServerData.xorOperateFunc(this._reward1) + "";
	        }
	        set 
			{
				this._reward1 = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
	    private int _rewardCount1;
	    public int rewardCount1
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._rewardCount1);
	        }
	        set 
			{
				this._rewardCount1 = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
	
		private string _reward2;
	    public string reward2
		{
            get
            {
                return WINGSINUS.ServerData.xorOperateFunc(this._reward2) + "";
	        }
	        set 
			{
				this._reward2 = WINGSINUS.ServerData.xorOperateFunc(value)+"";
	        }
	    }
	
	    private int _rewardCount2;
	    public int rewardCount2
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._rewardCount2);
	        }
	        set 
			{
				this._rewardCount2 = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
		
		private int _progress;
	    public int progress
		{
	        get 
			{
				return (int)WINGSINUS.ServerData.xorOperateFunc(this._progress);
	        }
	        set 
			{
				this._progress = (int)WINGSINUS.ServerData.xorOperateFunc(value);
	        }
	    }
		
		/// <summary>
		/// Plain field, not passed through xorOperateFunc; setModel sets it from the "reward" key.
		/// </summary>
		public bool isReward;
		/// <summary>
		/// Restores defaults through the properties so each field is stored in its transformed
		/// form; grade starts at 1, other numbers at 0 and strings at empty.
		/// </summary>
		private void setValues()
		{
			this.missionid = 0;
			this.grade = 1;
			this.missiontypeWide = string.Empty;
			this.missiontypeDetail = string.Empty;
			this.cleartype = string.Empty;
			this.title = string.Empty;
			this.clearcondition = 0;
			this.clearconditionS = string.Empty;
			this.clearcount = 0;
			this.reward1 = string.Empty;
			this.rewardCount1 = 0;
			this.reward2 = string.Empty;
			this.rewardCount2 = 0;
			this.progress = 0;
		}
		
		
		/// <summary>
		/// Reads each key with JToken.Value&lt;T&gt;, which turns the quoted numbers in the sample
		/// above into ints, e.g. "16" becomes missionid 16 and "20000000" becomes rewardCount2
		/// 20000000.
		/// </summary>
		public void setModel(Newtonsoft.Json.Linq.JToken result)
		{
			/*{
	    "missionid":"16",
	    "grade":"2",
	    "missiontype_wide":"2",
	    "missiontype_detail":"1",
	    "cleartype":"1",
	    "title":"캐릭터 강화하기 5회 완료",
	    "clearcondition":"5",
	    "clearconditionS":"5",
	    "clearcount":"5",
	    "reward1":"1",
	    "rewardcount1":"1",
	    "reward2":"3",
	    "rewardcount2":"20000000",
	    "progress":"1",
	    "reward":"1",
	    "reward_str":""
	  }*/
			setValues();
			
			// setValues has just run, so each assignment below replaces a default.
			this.missionid = result.Value<int>("missionid");
			this.grade = result.Value<int>("grade");
			this.missiontypeWide = result.Value<string>("missiontype_wide");
			this.missiontypeDetail = result.Value<string>("missiontype_detail");
			this.cleartype = result.Value<string>("cleartype");
			this.clearcondition = result.Value<int>("clearcondition");
			this.clearconditionS = result.Value<string>("clearconditionS");
			this.clearcount = result.Value<int>("clearcount");
			// Must run after clearcount is assigned, because the clearcount string is the format
			// argument; with clearcount 5 the looked-up text is formatted with "5".
			this.title = LangFormatString.formatString(WINGSINUS.Lang.getString(result.Value<string>("title"), false), new string[]{this.clearcount.ToString()});
			this.reward1 = result.Value<string>("reward1");
			this.rewardCount1 = result.Value<int>("rewardcount1");
			this.reward2 = result.Value<string>("reward2");
			this.rewardCount2 = result.Value<int>("rewardcount2");
			this.progress = result.Value<int>("progress");
			// isReward is the inverse of the flag: "reward" 0 gives true, and the sample's "1"
			// gives false.
			if(result.Value<int>("reward") == 0)
				isReward = true;
			else
				isReward = false;
		}
		
	}
