/*
 * Stores what the player owns. playerCostume keeps a costume id, unit id and unit number through
 * ServerData.xorOperateFunc, as costumeModel does, plus a plain state and a costumeModel. The
 * JToken constructor reads only the three ids, so state stays wait and modelData keeps its
 * defaults until setData replaces it. playerUnit is a plain unit_id and grade pair, which
 * costumeShopItemButton.init searches to pick a grade.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class playerCostume
{	//놈이 보유한 코스튬
	//코스튬ID
	private string _costume_id;
	public string costume_id {
		get { object decoded = ServerData.xorOperateFunc (_costume_id); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _costume_id = encoded != null ? encoded.ToString () : null; }
	}
	//코스튬 상태
	public ServerData._costumeState costume_state;
	//적용된 캐릭터
	private string _unit_id;
	public string unit_id {
		get { object decoded = ServerData.xorOperateFunc (_unit_id); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _unit_id = encoded != null ? encoded.ToString () : null; }
	}
	//놈 고유번호
	private long _playerunit_id;
	public long playerunit_id	
	{
		get { return (long)ServerData.xorOperateFunc (_playerunit_id); }
		set { _playerunit_id = (long)ServerData.xorOperateFunc (value); }
	}
	//코스튬 정보
	public costumeModel modelData = new costumeModel();

	
	public playerCostume()
	{
		setValues();
	}

	public playerCostume(JToken obj)
	{
		setValues ();
		this.costume_id  = obj.Value<string>("costume_id");
		this.unit_id  =obj.Value<string>("unit_id");
		this.playerunit_id  = obj.Value<long>("playerunit_id");
	}

	/// <summary>
	/// The modelData field initializer runs before either constructor body, so modelData already
	/// exists when it is reset here.
	/// </summary>
	private void setValues ()
	{
		costume_id = string.Empty;
		costume_state = ServerData._costumeState.wait;
		unit_id = string.Empty;
		playerunit_id = 0L;
		modelData.setValues();
	}

	public void setData (costumeModel obj)
	{
		// This assigns the reference, so later changes made through either variable are seen by
		// both.
		modelData = obj;
	}
}

public class playerUnit
{
	//놈이 보유한 캐릭터 유닛
	public string unit_id;
	//강화단계
	public int grade;

	public playerUnit()
	{

	}
}
