/*
 * Holds one guild's data parsed from a JSON token, for the guild list rows. init copies each field
 * by its server key, replaces an empty introduce or notice with localized default text, and turns
 * the numeric signup flag into a bool.
 */
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GuildModel {

    public string guild;
    public string masterName;
    public string masterUid;
    public int victory;
    public int defeat;
    public int saveAttendanceCount;
    public int currentAttendanceCount;
    public string mark;
    public string introduce;
    public string notice;
    public int level;
    public int exp;
    public int maxexp;
    /// <summary>
    /// True only when the server sends signup as 1; 0 or any other number gives false.
    /// </summary>
    public bool signUp;
    public string createTime;
    public string attendanceTime;
    public int membercount;

    //Add region Guild War
    public int guildwarscore;
    public int rank;

    public GuildModel()
    {
    }

    public void init(JToken result)
    {
        this.guild = result.Value<string>("guild");
        this.masterName = result.Value<string>("mastername");
        this.masterUid = result.Value<string>("masteruid");
        this.victory = result.Value<int>("victory");
        this.defeat = result.Value<int>("defeat");
        this.saveAttendanceCount = result.Value<int>("save_attendance");
        this.currentAttendanceCount = result.Value<int>("cur_attendance");
        this.mark = result.Value<string>("mark");
        this.introduce = result.Value<string>("introduce");

        // Null or empty text from the server falls back to a localized default, so the label still
        // has text to show.
        if (string.IsNullOrEmpty(this.introduce))
        {
            this.introduce = Lang.getString("CL01643");
        }

        this.notice = result.Value<string>("notice");

        // The same fallback, using a separate default string for the notice.
        if (string.IsNullOrEmpty(this.notice))
        {
            this.notice = Lang.getString("CL01644");
        }

        this.level = result.Value<int>("level");
        this.exp = result.Value<int>("exp");
        this.maxexp = result.Value<int>("maxexp");
        this.signUp = result.Value<int>("signup") == 1;
        this.createTime = result.Value<string>("createtime");
        this.attendanceTime = result.Value<string>("attendancetime");
        this.membercount = result.Value<int>("membercount");

        //Add region Guild War
        this.guildwarscore = result.Value<int>("guildwarscore");
        this.rank = result.Value<int>("rank");
    }

	
}
