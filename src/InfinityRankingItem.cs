/*
 * Fills one row of a ranking list from a JSON entry. Awake caches the labels, medal objects and
 * unit sprite. init, which must run after Awake, copies the name, guild, leader id, level, rank
 * and kill count onto them.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class InfinityRankingItem : MonoBehaviour 
{
    private UnitBaseStatModel stat;
	
	private Transform labelPanel;
	private Transform grade;
	
	private UILabel guildLabel;
	private UILabel levelLabel;
	private UILabel nameLabel;
	private UILabel killcountLabel;	
	private UILabel rankLabel;	
	private UISprite unitSprite;
	
    private GameObject oneGrade;
    private GameObject twoGrade;
    private GameObject threeGrade;
	
    public UnitCommonModel common
    {
        get;
        set;
    }

	private string myName;
	private int killcount;
	private int ranking;
	private string guild;
	private string leaderid;
	private int level;
	
    void Awake () 
	{
		labelPanel = transform.FindChild("LabelPanel");
		grade = transform.FindChild("Grade");
		
		guildLabel = labelPanel.FindChild("GuildLabel").GetComponent<UILabel>();
		levelLabel = labelPanel.FindChild("LevelLabel").GetComponent<UILabel>();
		nameLabel = labelPanel.FindChild("NameLabel").GetComponent<UILabel>();
		killcountLabel = labelPanel.FindChild("killcountLabel").GetComponent<UILabel>();		
		rankLabel = grade.FindChild("RankLabel").GetComponent<UILabel>();				
					
		oneGrade = grade.FindChild("One_Grade").gameObject;
		twoGrade = grade.FindChild("Two_Grade").gameObject;
		threeGrade = grade.FindChild("Three_Grade").gameObject;		
		
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
    }
	
	/// <summary>
	/// The top three ranks show their medal object and hide the rank label. Any other rank,
	/// including 0 or a negative value, hides all medals and shows the CL00139 template with the
	/// rank.
	/// </summary>
	public void init(JToken result, int choose = 0)
	{
        myName = result.Value<string>("name");
		guild = result.Value<string>("guild");		
		leaderid = result.Value<string>("leaderid");		
		level = result.Value<int>("level");					
		ranking = result.Value<int>("ranking");						
		killcount = result.Value<int>("killcount");		
		
		if(this.ranking == 1)
		{
			oneGrade.SetActive(true);
			twoGrade.SetActive(false);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(false);		
		}
		else if(this.ranking == 2)
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(true);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(false);		
		}
		else if(this.ranking == 3)
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(false);
			threeGrade.SetActive(true);
			rankLabel.gameObject.SetActive(false);		
		}
		else
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(false);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(true);
			
			// Single-digit ranks are padded with a leading zero, so rank 7 prints as "07" and rank
			// 12 as "12".
			if(this.ranking<10)
			{
                rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[]{"0"+ranking.ToString()});				
			}
			else 
			{
                rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[]{ranking.ToString()});				
			}
		}
        
		this.nameLabel.text = myName;
		this.levelLabel.text = "Lv."+ this.level;		
		this.killcountLabel.text = this.killcount + "Kill";
		
		// A null or empty guild falls back to the bracketed CL00163 string.
		if(guild != null && guild.Length>0)
		{
			guildLabel.text =  "[" + this.guild + "]";
		}
		else 
		{
			guildLabel.text = "[" + Lang.getString("CL00163") + "]";				
		}
		
		// The leader's unit id is used directly as the sprite name within unitSprite's atlas.
		unitSprite.spriteName = leaderid;
    }
}
