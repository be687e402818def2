/*
 * Holds one cut-scene step's settings, read from a JSON token in which each short key fills one
 * public field. setModel fills every field in one pass through JToken.Value. Two integer flags
 * become booleans, the camera X shift is negated, and the dialog text and speaker name are passed
 * through Lang.getString. Callers read the public fields directly. For example, the unit manager
 * reads animname, moveX, moveY, moveTime, debuff and emoticon.
 */
using EVNEREN;
using JsonFx.Json;
using Newtonsoft.Json.Linq;

public class CutSceneModel
{
	public int scenarioid;
	public int step;
	public string location;
	public string actiontype;
	public int chapter;
	public string mapPrefab;
	public float cameraMoveX;
	public float cameraMoveSpeed;
	public float cameraScale;
	public float cameraZoomTime;
	public string unitid;
	/// <summary>
	/// The default of 1 lasts only until setModel runs, because setModel always overwrites it with
	/// the "us" value.
	/// </summary>
	public float unitScale = 1f;
	public string unituniquekey;
	public bool isEnemy;
	public float px;
	public float py;
	public string dialogtext;
	public string dialogname;
	public float dialognameX;
	public float dialognameY;
	public float dialogtextX;
	public float dialogtextY;
	public string dialogpivot;
	public float dialogtextScale;
	public string dialogillustPrefab;
	public int isillust;
	public string illustkey;
	public float dialogillustX;
	public float dialogillustY;
	public float dialogillustZ;
	public float dialogillustScale;
	public string debuff;
	public float debufftime;
	public float moveX;
	public float moveY;
	public float moveTime;
	public string animname;
	public float timescale;
	public bool animroof;
	public string emoticon;
	public string effect;
	public string effectKey;
	public float effectX;
	public float effectY;
	public float effectZ;
	public float effecttime;
	public float quaketime;
	public float fadetime;
	public float fadelabeltime;
	public float fadelabeldelay;
	public float fadelabelalphatime;
	public string soundPath;
	public int isContinuos;
	public string soundKey;
	public float nexttime;

	public CutSceneModel () {

	}

	/// <summary>
	/// No field depends on another, so the order of the assignments does not matter and new keys
	/// can go anywhere in the list.
	/// </summary>
	public void setModel (JToken result)
	{
		scenarioid = result.Value<int> ("id");
		step = result.Value<int> ("st");
		location = result.Value<string> ("lo");
		actiontype = result.Value<string> ("ac");
		chapter = result.Value<int> ("ch");
		mapPrefab = result.Value<string> ("map");
		// The sign is flipped on the way in, so a "cmx" of 3.5 is stored as -3.5.
		cameraMoveX = result.Value<float> ("cmx") * -1;
		cameraMoveSpeed = result.Value<float> ("cms");
		cameraScale = result.Value<float> ("csc");
		cameraZoomTime = result.Value<float> ("czt");
		unitid = result.Value<string> ("unit");
		unituniquekey = result.Value<string> ("uniq");
		unitScale = result.Value<float> ("us");

		// Any nonzero "ise" counts as an enemy. For example, 1 and 2 both give true.
		if (result.Value<int> ("ise") == 0) {
			isEnemy = false;
		}
		else
		{
			isEnemy = true;
		}
		px = result.Value<float> ("px");
		py = result.Value<float> ("py");
		// The text and name fields store what Lang.getString returns for the given keys, not the
		// raw keys from the token.
		dialogtext = Lang.getString (result.Value<string> ("txt"), false);
		dialogname = Lang.getString (result.Value<string> ("dnm"), false);
		dialognameX = result.Value<float> ("nmx");
		dialognameY = result.Value<float> ("nmy");
		dialogtextX = result.Value<float> ("txtx");
		dialogtextY = result.Value<float> ("txty");
		dialogpivot = result.Value<string> ("dlp");
		dialogtextScale = result.Value<float> ("txtsc");
		dialogillustPrefab = result.Value<string> ("il");
		isillust = result.Value<int> ("isil");
		illustkey = result.Value<string> ("ilk");
		dialogillustX = result.Value<float> ("ilx");
		dialogillustY = result.Value<float> ("ily");
		dialogillustZ = result.Value<float> ("ilz");
		dialogillustScale = result.Value<float> ("ilsc");
		debuff = result.Value<string> ("dbf");
		debufftime = result.Value<float> ("dbft");
		moveX = result.Value<float> ("mx");
		moveY = result.Value<float> ("my");
		moveTime = result.Value<float> ("mt");
		animname = result.Value<string> ("anm");
		timescale = result.Value<float> ("ts");
		// The same zero/nonzero rule as "ise" applies here. The unit manager later passes animroof
		// as the loop flag when it sets the animation.
		if (result.Value<int> ("arf") == 0) {
			animroof = false;
		} else {
			animroof = true;
		}
		emoticon = result.Value<string> ("emot");
		effect = result.Value<string> ("ef");
		effectKey = result.Value<string> ("efk");
		effectX = result.Value<float> ("efx");
		effectY = result.Value<float> ("efy");
		effectZ = result.Value<float> ("efz");
		effecttime = result.Value<float> ("eft");
		quaketime = result.Value<float> ("qt");
		fadetime = result.Value<float> ("ft");
		fadelabeltime = result.Value<float> ("flt");
		fadelabeldelay = result.Value<float> ("fld");
		fadelabelalphatime = result.Value<float> ("flp");
		soundPath = result.Value<string> ("sph");
		// Unlike "ise" and "arf", this flag stays an int.
		isContinuos = result.Value<int> ("icn");
		soundKey = result.Value<string> ("sk");
		nexttime = result.Value<float> ("nt");
	}
}
