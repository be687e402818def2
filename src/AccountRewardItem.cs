/*
 * Shows one row of a level-based reward list. Awake must run first: it resets the stored values
 * through setValues and finds every child widget that init later writes to. init copies one JSON
 * entry into the fields: a level, up to three reward item names with counts, and a state code. It
 * then paints the title, the claim button and the three item slots. Each stored value goes through
 * ServerData.xorOperateFunc in its property, so other code should use the properties and not the
 * underscored fields. reward asks the owning AccountRewardManager to claim this level, but only
 * when state is 1.
 */
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class AccountRewardItem : MonoBehaviour
{
	/// <summary>
	/// Owner passed to init; reward calls its rewardN, so init must have run before reward is
	/// invoked.
	/// </summary>
	private AccountRewardManager manager;

	private UILabel titleLabel;

	private UISprite itemSprite1;

	private UISprite itemSprite2;

	private UISprite itemSprite3;

	private UILabel itemCountLabel1;

	private UILabel itemCountLabel2;

	private UILabel itemCountLabel3;

	private GameObject rewardItemButton1;

	private GameObject rewardItemButton2;

	private GameObject rewardItemButton3;

	private GameObject completeSprite;

	private UISprite buttonSprite;

	private UILabel buttonLabel;

	private int _level;

	private string _reward1;

	private string _reward2;

	private string _reward3;

	private int _rewardcount1;

	private int _rewardcount2;

	private int _rewardcount3;

	private int _state;

	/// <summary>
	/// Getter and setter both pass the value through ServerData.xorOperateFunc, so _level must be
	/// read and written only here, keeping the same function on both paths.
	/// </summary>
	private int level
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_level);
		}
		set
		{
			_level = (int)ServerData.xorOperateFunc(value);
		}
	}

	/// <summary>
	/// The ?.ToString() yields null whenever xorOperateFunc returns null, so reward1 can be null;
	/// every reader checks for null or empty before use.
	/// </summary>
	private string reward1
	{
		get
		{
			return ServerData.xorOperateFunc(_reward1)?.ToString();
		}
		set
		{
			_reward1 = ServerData.xorOperateFunc(value)?.ToString();
		}
	}

	private string reward2
	{
		get
		{
			return ServerData.xorOperateFunc(_reward2)?.ToString();
		}
		set
		{
			_reward2 = ServerData.xorOperateFunc(value)?.ToString();
		}
	}

	private string reward3
	{
		get
		{
			return ServerData.xorOperateFunc(_reward3)?.ToString();
		}
		set
		{
			_reward3 = ServerData.xorOperateFunc(value)?.ToString();
		}
	}

	private int rewardcount1
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_rewardcount1);
		}
		set
		{
			_rewardcount1 = (int)ServerData.xorOperateFunc(value);
		}
	}

	private int rewardcount2
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_rewardcount2);
		}
		set
		{
			_rewardcount2 = (int)ServerData.xorOperateFunc(value);
		}
	}

	private int rewardcount3
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_rewardcount3);
		}
		set
		{
			_rewardcount3 = (int)ServerData.xorOperateFunc(value);
		}
	}

	private int state
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_state);
		}
		set
		{
			_state = (int)ServerData.xorOperateFunc(value);
		}
	}

	/// <summary>
	/// Called from Awake so each property holds a value written through its setter before init
	/// runs; level starts at 1 and state at 0, the unclaimable case.
	/// </summary>
	private void setValues()
	{
		level = 1;
		reward1 = string.Empty;
		reward2 = string.Empty;
		reward3 = string.Empty;
		rewardcount1 = 0;
		rewardcount2 = 0;
		rewardcount3 = 0;
		state = 0;
	}

	[SkipRename]
	private void rewarditem1()
	{
		// An empty slot opens nothing; otherwise an item description dialog is added under the
		// scene object named DialogPanel, pushed to z -150, and shown for this item name.
		if (!string.IsNullOrEmpty(reward1))
		{
			GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
			obj.transform.localPosition = new Vector3(0f, 0f, -150f);
			obj.GetComponent<ItemDescItem>().init(reward1, 0, false, null, null);
		}
	}

	[SkipRename]
	private void rewarditem2()
	{
		if (!string.IsNullOrEmpty(reward2))
		{
			GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
			obj.transform.localPosition = new Vector3(0f, 0f, -150f);
			obj.GetComponent<ItemDescItem>().init(reward2, 0, false, null, null);
		}
	}

	[SkipRename]
	private void rewarditem3()
	{
		if (!string.IsNullOrEmpty(reward3))
		{
			GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
			obj.transform.localPosition = new Vector3(0f, 0f, -150f);
			obj.GetComponent<ItemDescItem>().init(reward3, 0, false, null, null);
		}
	}

	/// <summary>
	/// Copies the entry, then repaints the row; a missing JSON key gives the type's default through
	/// Value&lt;T&gt;, for example 0 for a count.
	/// </summary>
	public void init(JToken result, AccountRewardManager manager)
	{
		this.manager = manager;
		level = result.Value<int>("level");
		reward1 = result.Value<string>("reward1");
		reward2 = result.Value<string>("reward2");
		reward3 = result.Value<string>("reward3");
		rewardcount1 = result.Value<int>("rewardcount1");
		rewardcount2 = result.Value<int>("rewardcount2");
		rewardcount3 = result.Value<int>("rewardcount3");
		state = result.Value<int>("state");
		// State 0 gives a gray button, 1 an orange claimable button, and 2 a gray button plus the
		// complete marker; any other value leaves the button as the prefab set it.
		if (state == 0)
		{
			buttonSprite.spriteName = "GrayButton_135x60";
			buttonLabel.text = Lang.getString("CL00411", false);
			completeSprite.SetActive(false);
		}
		else if (state == 1)
		{
			buttonSprite.spriteName = "OrangeButton_135x60";
			buttonLabel.text = Lang.getString("CL00409", false);
			completeSprite.SetActive(false);
		}
		else if (state == 2)
		{
			buttonSprite.spriteName = "GrayButton_135x60";
			buttonLabel.text = Lang.getString("CL00410", false);
			completeSprite.SetActive(true);
		}
		// The level number goes in front of the CL00408 text, so level 5 gives "5" followed by
		// that text.
		titleLabel.text = level + Lang.getString("CL00408", false);
		// A slot shows only when its item name is non-empty. The name doubles as the sprite name
		// and also picks the atlas; a count of 3 shows as "X3".
		if (reward1 != null && reward1.Length > 0)
		{
			itemSprite1.gameObject.SetActive(true);
			rewardItemButton1.SetActive(true);
			itemSprite1.atlas = ServerData.changeStringToAtlas(reward1);
			itemSprite1.spriteName = reward1;
			itemCountLabel1.text = "X" + rewardcount1;
		}
		else
		{
			// Hiding both sprite and button keeps an empty slot from being drawn or clicked.
			itemSprite1.gameObject.SetActive(false);
			rewardItemButton1.SetActive(false);
			itemCountLabel1.text = string.Empty;
		}
		if (reward2 != null && reward2.Length > 0)
		{
			itemSprite2.gameObject.SetActive(true);
			rewardItemButton2.SetActive(true);
			itemSprite2.atlas = ServerData.changeStringToAtlas(reward2);
			itemSprite2.spriteName = reward2;
			itemCountLabel2.text = "X" + rewardcount2;
		}
		else
		{
			itemSprite2.gameObject.SetActive(false);
			rewardItemButton2.SetActive(false);
			itemCountLabel2.text = string.Empty;
		}
		if (reward3 != null && reward3.Length > 0)
		{
			itemSprite3.gameObject.SetActive(true);
			rewardItemButton3.SetActive(true);
			itemSprite3.atlas = ServerData.changeStringToAtlas(reward3);
			itemSprite3.spriteName = reward3;
			itemCountLabel3.text = "X" + rewardcount3;
		}
		else
		{
			itemSprite3.gameObject.SetActive(false);
			rewardItemButton3.SetActive(false);
			itemCountLabel3.text = string.Empty;
		}
	}

	[SkipRename]
	private void reward()
	{
		// Only state 1 can be claimed; the row's level is sent as the condition in the manager's
		// rewardN request.
		if (state == 1)
		{
			manager.rewardN(level);
		}
	}

	/// <summary>
	/// setValues runs before the lookups; the child names must match the prefab hierarchy or
	/// FindChild returns null.
	/// </summary>
	private void Awake()
	{
		setValues();
		titleLabel = base.transform.FindChild("titleLabel").GetComponent<UILabel>();
		itemCountLabel1 = base.transform.FindChild("itemCountLabel1").GetComponent<UILabel>();
		itemCountLabel2 = base.transform.FindChild("itemCountLabel2").GetComponent<UILabel>();
		itemCountLabel3 = base.transform.FindChild("itemCountLabel3").GetComponent<UILabel>();
		itemSprite1 = base.transform.FindChild("itemSprite1").GetComponent<UISprite>();
		itemSprite2 = base.transform.FindChild("itemSprite2").GetComponent<UISprite>();
		itemSprite3 = base.transform.FindChild("itemSprite3").GetComponent<UISprite>();
		rewardItemButton1 = base.transform.FindChild("bgSprite").FindChild("rewardItemButton1").gameObject;
		rewardItemButton2 = base.transform.FindChild("bgSprite").FindChild("rewardItemButton2").gameObject;
		rewardItemButton3 = base.transform.FindChild("bgSprite").FindChild("rewardItemButton3").gameObject;
		completeSprite = base.transform.FindChild("completeSprite").gameObject;
		buttonSprite = base.transform.FindChild("completeButton").FindChild("buttonSprite").GetComponent<UISprite>();
		buttonLabel = base.transform.FindChild("completeButton").FindChild("label").GetComponent<UILabel>();
	}
}
