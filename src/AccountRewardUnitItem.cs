/*
 * Fills one reward unit cell from a JSON token. Awake caches the cell's sprites and completion
 * marker by fixed child names, so it must run before init; init then sets the unit image, star
 * sprite and marker from the token's unitid, grade and state.
 */
using UnityEngine;

public class AccountRewardUnitItem : MonoBehaviour {

	private UISprite unitSprite;
	private UISprite frameSprite;
	private UISprite starSprite;

	private GameObject rewardcomplete;

	//도전과제 유닛셀 초기화 함수
	public void init(Newtonsoft.Json.Linq.JToken result)
	{
		string	unitid 	= result.Value<string>("unitid");
		int 	grade 	= result.Value<int>("grade");
		int		state	= result.Value<int>("state");

		UnitBaseStatModel unitModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitid+grade] as UnitBaseStatModel;

		unitSprite.atlas	= EVNEREN.ServerData.changeStringToAtlas(unitid);
		unitSprite.spriteName = unitModel.prefabs;
		starSprite.spriteName = "6Star"+grade;
		// Any state other than 2 hides the marker, so a reused cell is reset.
		if(state == 2)//보상수령상태
			rewardcomplete.SetActive(true);
		else
			rewardcomplete.SetActive(false);
	}

    void Awake()
	{
		Transform child = transform.FindChild("unit");

		unitSprite		= child.FindChild("unitSprite").GetComponent<UISprite>();
		frameSprite		= child.FindChild("frameSprite").GetComponent<UISprite>();
		starSprite		= child.FindChild("starSprite").GetComponent<UISprite>();

		rewardcomplete	= transform.FindChild ("rewardcomplete").gameObject;
	}

}
