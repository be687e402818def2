// The start: the host's part of the engine stand-in. It builds the scenes that the Unity project held (a table of
// root objects and the script each carries), runs frames on virtual time and takes the steps given in order:
//   [--scene NAME] [--wait SECONDS] [--send PATH METHOD [ARG]] [--type PATH TEXT] [--touch PATH [METHOD]] [--screen]
// A path segment "Name[n]" is the n-th (from 1) of the same-named siblings, as --screen prints it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program {
	public const string FirstScene = "intro";

	// Roots that every scene holds (the UI panels the scripts find by name), then each scene's own.
	// An entry is "path" or "path:Script"; a path with '/' makes a child of the object made under that path, and a
	// path ending in '*' is a blank placeholder, whose children and components are made on demand (the scene's art).
	static readonly string[] commonRoots = {
		"Main Camera:Camera", "PopUp", "TeamDialogPanel", "LoadingPanel", "LoadingPanel/Loading*:Loading", "ServerLoadingPanel"
	};
	static readonly string[] uiRoots = { "DialogPanel", "InterfacePanel" };
	static readonly string[] battleRoots = {
		"InterfacePanel", "InterfacePanel/DialogPanel", "Battlemanager/battlescrollcontainer",
		"Battlemanager/battlescrollcontainer/unitcontainer", "Battlemanager/battlescrollcontainer/skilleffectcontainer",
		"Battlemanager/Camera:Camera", "BackGround3D", "BackGround3D/BG3D:Camera", "BackGround3D/BG3D:BackGround3DManager"
	};
	static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]> {
		{ "intro", Join(uiRoots, "IntroManager:IntroManager", "IntroAnim*:IntroAnim") },
		{ "introAnimation", Join(uiRoots, "IntroAnimationManager", "IntroAnimationManager/anim1", "IntroAnimationManager/anim2",
			"IntroAnimationManager/anim3", "IntroAnimationManager/anim4", "IntroAnimationManager/testSkipButton",
			"IntroAnimationManager:IntroAnimationManager") },
		{ "town", Join(uiRoots, "Camera:Camera", "TownPanel", "TutorialManager:TutorialManager", "TownLoader:TownLoader") },
		{ "guildwar_town", Join(uiRoots, "Camera:Camera", "TownPanel", "TutorialManager:TutorialManager", "TownLoader:TownLoader") },
		{ "cutScene", Join(uiRoots, "CCRoot", "CCRoot/Camera:Camera", "testSkip", "DialogPanel/skipButton*", "CutSceneManager:CutSceneManager",
			"CutSceneManager/unitcontainer", "CutSceneManager/unitskillcontainer") },
		{ "DevelopmentScene", Join(uiRoots, "DevelopmentManager:DevelopmentManager") },
		{ "battle", Join(new[] { "Battlemanager:BattleManager" }, battleRoots) },
		{ "tutorialbattle", Join(new[] { "Battlemanager:TutorialBattleManager", "TutorialManager:TutorialManager" }, battleRoots) },
		{ "godjailbattle", Join(new[] { "Battlemanager:GodJailBattleManager" }, battleRoots) },
		{ "guildwarbattle", Join(new[] { "Battlemanager:GuildWarBattleManager" }, battleRoots) },
		{ "pvp", Join(new[] { "Battlemanager:PvpBattleManager" }, battleRoots) },
		{ "pvpproto01", Join(new[] { "Battlemanager:PvpProto01BattleManager" }, battleRoots) },
		{ "relaypvp", Join(new[] { "Battlemanager:RelayPvpBattleManager" }, battleRoots) },
		{ "towerbattle", Join(new[] { "Battlemanager:TowerBattleManager_20150104" }, battleRoots) },
		{ "personalraid", Join(new[] { "Battlemanager:PersonalRaidBattleManager" }, battleRoots) },
		{ "infinitygate", Join(new[] { "Battlemanager:InfinityBattleManager" }, battleRoots) },
		{ "specialdungeon", Join(new[] { "Battlemanager:SpecialDungeonBattleManager" }, battleRoots) },
	};

	// The scripts that a prefab's root carries where nothing asks for them before they must run (by prefab name, or by
	// "scene/prefab name" where each scene loads its own prefab of that name from its own folder).
	static readonly Dictionary<string, string> prefabs = new Dictionary<string, string> {
		{ "Interface", "InterfaceManager" },
		{ "battle/BattleInterface", "StageBattleInterface" },
		{ "infinitygate/BattleInterface", "InfinityBattleInterface" },
		{ "specialdungeon/BattleInterface", "SpecialDungeonBattleInterface" },
		{ "tutorialbattle/BattleInterface", "TutorialBattleInterface" },
		{ "dailyStageDialogPrefab", "DailyStageManager" },
		{ "specialdungeonDialog", "SpecialDungeonDialog" },
		{ "pvp/BattleInterface", "PvpBattleInterface" },
		{ "proto01BattleInterface", "PvpProto01BattleInterface" },
		{ "relaypvp/BattleInterface", "RelayPvPBattleInterface" },
		{ "towerbattle/BattleInterface", "TowerBattleInterface" },
		{ "personalraid/BattleInterface", "PersonalRaidBattleInterface" },
		{ "godjailbattle/BattleInterface", "GodJailBattleInterface" },
		{ "guildwarbattle/BattleInterface", "GuildWarBattleInterface" },
		{ "InvenHeroDialog", "InvenHeroDialog" },
		{ "sellHeroDialog", "InvenHeroDialog" },
		{ "trainingCampDialog", "UnitTrainingInfoManager" },
		{ "encyclopediaMenuDialog", "EncyclopediaMenuDialog" },
		{ "FriendDialog", "FriendDialog" },
		{ "MessageDialog", "MessageDialog" },
		{ "MissionDialog", "MissionDialog" },
		{ "familyMissionDialog", "FamilyMissionManager" },
		{ "guideMissionDialog", "GuideMissionManager" },
		{ "guildDialog", "GuildManager" },
		{ "guildMissionPanel", "GuildMissionManager" },
		{ "AccountInfoDialog", "AccountInfoManager" },
		{ "OptionInfoDialog", "OptionInfoDialog" },
		{ "accountRewardPrefab", "AccountRewardManager" },
		{ "InvenItemDialog", "InvenItemDialog" },
		{ "invenEquipDialog", "InvenEquipDialogManager" },
		{ "acceEquipInfoDialog", "acceEquipInfoDialog" },
		{ "zodiacListItemButton", "ZodiacListItemButton" },
		{ "relayPvPDialog", "PvpDialog" },
		{ "ChallengeDialog", "ChallengeDialog" },
		{ "personalRaidDialogPrefab", "PersonalRaidManager" },
		{ "beginnerGoodsPrefab", "BeginnerFamilyPackage" },
		{ "expertGoodsPrefab", "ExpertFamilyPackage" },
		{ "masterGoodsPrefab", "MasterFamilyPackage" },
		{ "grandmasterGoodsPrefab", "GrandMasterFamilyPackage" },
		{ "grandmasterGoodsPrefab2", "HighMasterFamilyPackage" },
		{ "packageShopDialog", "PackageShopDialog" },
		{ "specialSummonSelectDialog", "SpecialSummonSelectDialog" },
		{ "specialSummonDialog", "SpecialSummonDialog" },
		{ "godjailDialog", "GodJailDialogManager" },
		{ "guildBattleDialog", "GuildWarBattleDialog" },
		{ "ruinsDialogPrefab", "RuinsManager" },
		{ "EquipUnitItemButton", "EquipUnitItemButton" },
		{ "pvpRewardDailyItem", "PvpRewardDailyItem" },
		{ "pvpRankTableItem", "PvpRewardRanktableItem" },
		{ "arenaRewardRankItem", "ArenaRewardRankItem" },
	};

	// Children that a prefab's root held and that its script finds by name from anywhere (GameObject.Find), made on the
	// blank prefab before its script runs; "child:Script" where the child carried a script that nothing asks for.
	static readonly Dictionary<string, string[]> prefabChildren = new Dictionary<string, string[]> {
		{ "sellHeroDialog", new[] { "SellHeroGoldLabel" } },
		{ "TOWN", new[] { "NpcPanel:OtherPanelMove", "OtherPlayerPanel:OtherPanelMove" } },
	};

	// The box colliders that a prefab's children held, by "prefab/child": the town's floor, which a touch anywhere in the
	// town hits.
	static readonly Dictionary<string, Vector3> colliders = new Dictionary<string, Vector3> {
		{ "TOWN/PlayerPanel", new Vector3(4000f, 2000f, 100f) },
	};

	// The handler that an input field's submit reaches (NGUI's onSubmit, hooked in the prefab), by the field's name.
	static readonly Dictionary<string, string> submits = new Dictionary<string, string> {
		{ "CharInputButton", "requestOnSubmit1" }, { "ChatInputButton", "requestOnSubmit2" }, { "ChanelButton", "channelClicked" },
		{ "SpeechButton", "OnSubmit" },
	};

	// Children that a prefab held inactive until its script shows them.
	static readonly Dictionary<string, string[]> inactiveChildren = new Dictionary<string, string[]> {
		{ "UnitItem", new[] { "BanPanel", "DefencePanel", "DeathPanel" } },
		{ "runeItemButton", new[] { "SellSelectPanel" } },
		{ "runeUpgradeItemButton", new[] { "childObj/SellSelectPanel" } },
		{ "runeEvolveItemButton", new[] { "childObj/SellSelectPanel" } },
		{ "runeTradeItemButton", new[] { "childObj/SellSelectPanel" } },
	};

	// Prefabs whose root was saved inactive: their scripts wake when the game first shows them, under their parent.
	static readonly HashSet<string> inactivePrefabs = new HashSet<string> { "battle/BattleInterface" };

	// The prefabs' own names where a path that loads them spells them in another case: a copy takes the asset's own name.
	static readonly HashSet<string> assetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "unitDialog" };

	// The values that a scene's scripts hold in their serialized fields (set in the editor): "scene/Script.field" → value.
	static readonly Dictionary<string, string> fields = new Dictionary<string, string> {
		{ "tutorialbattle/TutorialBattleManager.myUnitData",
			"[{\"id\":1,\"unitid\":\"L003\",\"grade\":3,\"level\":5},{\"id\":2,\"unitid\":\"C0003\",\"grade\":2,\"level\":5}]" },
		{ "tutorialbattle/TutorialBattleManager.enemyUnitData",
			"[{\"unitid\":\"C0006\",\"grade\":1,\"level\":1,\"role\":\"mob\",\"appeary\":-40},"
			+ "{\"unitid\":\"C0006\",\"grade\":1,\"level\":1,\"role\":\"mob\",\"appearx\":60,\"appeary\":40},"
			+ "{\"unitid\":\"C0008\",\"grade\":1,\"level\":2,\"role\":\"boss\",\"appearsec\":1,\"appearx\":150}]" },
		{ "tutorialbattle/TutorialBattleManager.positionData", "{}" },
	};

	static string[] Join(string[] a, params string[] b) {
		var all = new List<string>(a);
		all.AddRange(b);
		return all.ToArray();
	}

	public static int Main(string[] args) {
		Boot();
		if (args.Length == 0)
			args = new[] { "--wait", "5", "--screen" };
		Load(FirstScene);
		string path;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--scene":
				Load(args[++i]);
				break;
			case "--wait":
				EngineHost.Run(float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "--send":
				path = args[++i];
				string method = args[++i];
				string arg = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : null;
				if (!Send(path, method, arg)) {
					Console.Error.WriteLine("no active object at " + path);
					return 1;
				}
				break;
			case "--type":
				if (!Type(path = args[++i], args[++i])) {
					Console.Error.WriteLine("no active object at " + path);
					return 1;
				}
				break;
			case "--touch":
				path = args[++i];
				if (!Touch(path, i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : null)) {
					Console.Error.WriteLine("no active object at " + path);
					return 1;
				}
				break;
			case "--screen":
				Console.Write(Screen());
				break;
			default:
				Console.Error.WriteLine("unknown step " + args[i]);
				return 2;
			}
		}
		return 0;
	}

	public static void Boot() {
		EngineHost.SceneBuilder = Build;
		EngineHost.PrefabBuilder = (name, go) => {
			if (assetNames.TryGetValue(name, out string own))
				go.name = name = own;
			if (prefabChildren.TryGetValue(name, out string[] children))
				foreach (string child in children) {
					string[] parts = child.Split(':');
					GameObject made = go.transform.Find(parts[0]).gameObject;
					if (parts.Length > 1)
						AddScript(made, parts[1]);
				}
			foreach (var box in colliders)
				if (box.Key.StartsWith(name + "/"))
					go.transform.Find(box.Key.Substring(name.Length + 1)).gameObject.AddComponent<BoxCollider>().size = box.Value;
			if (inactiveChildren.TryGetValue(name, out children))
				foreach (string child in children)
					go.transform.Find(child).gameObject.SetActive(false);
			if (inactivePrefabs.Contains(Application.loadedLevelName + "/" + name))
				go.SetActive(false);
			if (prefabs.TryGetValue(Application.loadedLevelName + "/" + name, out string script) || prefabs.TryGetValue(name, out script))
				AddScript(go, script);
		};
	}

	// Loads a scene as the game does (Application.LoadLevel) and runs the frame that builds it.
	public static void Load(string scene) {
		Application.LoadLevel(scene);
		EngineHost.Step();
	}

	public static bool Send(string path, string method, string arg) {
		GameObject target = Find(path);
		if (target == null)
			return false;
		if (arg == null)
			target.SendMessage(method);
		else
			target.SendMessage(method, arg);
		EngineHost.Step();
		return true;
	}

	// Typing as the keyboard does: TEXT becomes the value of the input field at path, and its submit reaches the handler
	// hooked to it on the field or the screen above it.
	public static bool Type(string path, string text) {
		GameObject target = Find(path);
		if (target == null)
			return false;
		target.GetComponent<UIInput>().value = text;
		if (submits.TryGetValue(target.name, out string handler))
			for (Transform t = target.transform; t != null; t = t.parent)
				t.gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		return true;
	}

	// A touch as the device gives it: pressed at the object's screen point under the UI camera for one frame, released
	// the next. NGUI's camera names the object's collider as what it hit and sends it OnPress, and on the release OnClick,
	// or the handler that its button sends (method).
	public static bool Touch(string path, string method) {
		GameObject target = Find(path);
		if (target == null)
			return false;
		Vector3 point = (GameObject.Find("Camera") ?? GameObject.Find("Main Camera")).GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
		UICamera.lastHit = new RaycastHit { collider = target.GetComponent<Collider>(), point = target.transform.position };
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Touch(point, true);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage(method ?? "OnClick", method == null ? SendMessageOptions.DontRequireReceiver : SendMessageOptions.RequireReceiver);
		EngineHost.Touch(point, false);
		return true;
	}

	// The active object at path, as GameObject.Find finds it; with a segment "Name[n]", walked from the roots.
	public static GameObject Find(string path) {
		if (!path.Contains("]"))
			return GameObject.Find(path);
		Transform t = null;
		foreach (string part in path.Split('/')) {
			int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
			string name = b < 0 ? part : part.Substring(0, b);
			List<Transform> same = Children(t).FindAll(c => c.name == name);
			int n = b < 0 ? 1 : int.Parse(part.Substring(b + 1, part.Length - b - 2));
			if (n < 1 || n > same.Count)
				return null;
			t = same[n - 1];
		}
		return t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	// The roots (under null) or the children of t.
	static List<Transform> Children(Transform t) {
		var list = new List<Transform>();
		if (t == null)
			foreach (GameObject root in EngineHost.Roots)
				list.Add(root.transform);
		else
			for (int i = 0; i < t.childCount; i++)
				list.Add(t.GetChild(i));
		return list;
	}

	static void Build(string scene) {
		if (!scenes.TryGetValue(scene, out string[] own))
			throw new ArgumentException("no scene named " + scene);
		// All objects first, then the scripts, so that each script's Awake finds the whole scene as in Unity.
		var made = new Dictionary<string, GameObject>();
		var scripts = new List<KeyValuePair<GameObject, string>>();
		foreach (string entry in Join(commonRoots, own)) {
			string[] parts = entry.Split(':');
			string path = parts[0].TrimEnd('*');
			int slash = path.LastIndexOf('/');
			if (!made.TryGetValue(path, out GameObject go)) {
				go = new GameObject(slash < 0 ? path : path.Substring(slash + 1));
				if (slash >= 0)
					go.transform.parent = made[path.Substring(0, slash)].transform;
				made[path] = go;
				if (parts[0].EndsWith("*"))
					EngineHost.MakePlaceholder(go);
			}
			if (parts.Length > 1)
				scripts.Add(new KeyValuePair<GameObject, string>(go, parts[1]));
		}
		foreach (var script in scripts) {
			AddScript(script.Key, script.Value);
			foreach (var field in fields)
				if (field.Key.StartsWith(scene + "/" + script.Value + ".")) {
					Component c = Array.Find(script.Key.GetComponents<Component>(), x => x.GetType().Name == script.Value);
					c.GetType().GetField(field.Key.Substring(field.Key.LastIndexOf('.') + 1)).SetValue(c, field.Value);
				}
		}
	}

	// The scene's scripts are found by name: a script whose file is still pending leaves its root without it.
	static void AddScript(GameObject go, string name) {
		System.Type t = System.Type.GetType("UnityEngine." + name + ", UnityEngine") ?? Assembly.Load("Game").GetType(name);
		if (t == null)
			Console.Error.WriteLine("scene script " + name + " is not built");
		else
			go.AddComponent(t);
	}

	// Every active object's path with the text of its active labels and the name of its active sprites.
	public static string Screen() {
		var sb = new StringBuilder();
		PrintAll(Children(null), "", sb);
		return sb.ToString();
	}

	// Each of the siblings under the parent's path, with "[n]" after a name that more than one of them has.
	static void PrintAll(List<Transform> siblings, string parent, StringBuilder sb) {
		foreach (Transform t in siblings) {
			List<Transform> same = siblings.FindAll(s => s.name == t.name);
			Print(t, parent + t.name + (same.Count > 1 ? "[" + (same.FindIndex(s => ReferenceEquals(s, t)) + 1) + "]" : ""), sb);
		}
	}

	static void Print(Transform t, string path, StringBuilder sb) {
		if (!t.gameObject.activeSelf)
			return;
		sb.Append(path);
		foreach (UILabel label in t.GetComponents<UILabel>())
			if (label.enabled)
				sb.Append(" [label \"").Append(label.text).Append("\"]");
		foreach (UISprite sprite in t.GetComponents<UISprite>())
			if (sprite.enabled)
				sb.Append(" [sprite ").Append(sprite.spriteName).Append("]");
		sb.Append('\n');
		PrintAll(Children(t), path + "/", sb);
	}
}
