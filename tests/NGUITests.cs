/*
 * Checks the NGUI layout, tween, message and child-handling rules by building GameObjects by hand
 * on a freshly reset EngineHost in each test. Grids and tables are placed either on a Step or on
 * an explicit Reposition, and tweens advance on EngineHost.Run's virtual time. No session fixture
 * is used.
 */
using UnityEngine;
using Xunit;

// The rules of the NGUI stand-in that the game's screens rest on.
[Collection("Engine")]
public class NGUITests {
	/// <summary>
	/// Its private clicked method is reached only by name, through the message the button forwards.
	/// </summary>
	class Receiver : MonoBehaviour {
		public int clicks;

		void clicked() {
			clicks++;
		}
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void GridLaysOutActiveChildrenByCellAndLine() {
		EngineHost.Reset();
		GameObject root = new GameObject("grid");
		UIGrid grid = root.AddComponent<UIGrid>();
		grid.cellWidth = 100f;
		grid.cellHeight = 50f;
		grid.maxPerLine = 2;
		// The hidden child takes no cell. With two per line, a and b fill the first row and c
		// wraps to the second at y -50, since rows go downwards.
		GameObject a = Child(root, "a"), hidden = Child(root, "hidden"), b = Child(root, "b"), c = Child(root, "c");
		hidden.SetActive(false);
		grid.repositionNow = true;
		// Setting repositionNow does not move anything by itself. The layout happens on the next
		// Step.
		EngineHost.Step();

		Assert.Equal(new Vector3(0f, 0f, 0f), a.transform.localPosition);
		Assert.Equal(new Vector3(100f, 0f, 0f), b.transform.localPosition);
		Assert.Equal(new Vector3(0f, -50f, 0f), c.transform.localPosition);
		Assert.Equal(3, grid.GetChildList().Count);

		// Vertical fills columns first: a at (0,0), b below it at (0,-50), and c starts the next
		// column at (100,0).
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.Reposition();
		Assert.Equal(new Vector3(0f, -50f, 0f), b.transform.localPosition);
		Assert.Equal(new Vector3(100f, 0f, 0f), c.transform.localPosition);
	}

	[Fact]
	public void TableSizesColumnsAndRowsByTheWidgetsOfItsChildren() {
		EngineHost.Reset();
		GameObject root = new GameObject("table");
		UITable table = root.AddComponent<UITable>();
		table.columns = 2;
		table.padding = new Vector2(1f, 2f);
		GameObject[] cells = new GameObject[3];
		int[,] sizes = { { 10, 20 }, { 30, 10 }, { 20, 20 } };
		for (int i = 0; i < 3; i++) {
			cells[i] = Child(root, "cell" + i);
			UISprite sprite = cells[i].AddComponent<UISprite>();
			sprite.SetDimensions(sizes[i, 0], sizes[i, 1]);
		}
		table.Reposition();

		// Each cell sits at its column and row start plus padding plus half its own size. Columns
		// are 20 and 30 wide and rows 20 and 20 high, each padded on both sides. Cell 1: x =
		// 20+2+1+15 = 38, y = -(2+5) = -7. Cell 2: y = -(24+2+10) = -36.
		Assert.Equal(new Vector3(6f, -12f, 0f), cells[0].transform.localPosition);
		Assert.Equal(new Vector3(38f, -7f, 0f), cells[1].transform.localPosition);
		Assert.Equal(new Vector3(11f, -36f, 0f), cells[2].transform.localPosition);
	}

	[Fact]
	public void TweenRunsOverVirtualTimeAndStopsOnItsTarget() {
		EngineHost.Reset();
		UILabel label = new GameObject("label").AddComponent<UILabel>();
		// Fades alpha from its start to 0 over 1 second, so halfway through it lies near 0.5.
		TweenAlpha tween = TweenAlpha.Begin(label.gameObject, 1f, 0f);
		EngineHost.Run(0.5f);
		Assert.InRange(label.alpha, 0.3f, 0.7f);
		Assert.True(tween.enabled);
		// 1.1 seconds in all passes the 1-second duration. The value lands exactly on the target
		// and the tween disables itself.
		EngineHost.Run(0.6f);
		Assert.Equal(0f, label.alpha);
		Assert.False(tween.enabled);

		// No duration: the value lands at once.
		TweenPosition.Begin(label.gameObject, 0f, new Vector3(5f, 6f, 0f));
		Assert.Equal(new Vector3(5f, 6f, 0f), label.transform.localPosition);
	}

	[Fact]
	public void ButtonMessageSendsItsFunctionToTheTargetOnATap() {
		EngineHost.Reset();
		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		GameObject button = new GameObject("button");
		UIButtonMessage msg = button.AddComponent<UIButtonMessage>();
		msg.target = receiver.gameObject;
		msg.functionName = "clicked";

		// An OnClick sent to the button is forwarded as functionName to the target.
		button.SendMessage("OnClick");
		Assert.Equal(1, receiver.clicks);

		// A disabled UIButtonMessage forwards nothing, so the count stays at 1.
		msg.enabled = false;
		button.SendMessage("OnClick");
		Assert.Equal(1, receiver.clicks);
	}

	[Fact]
	public void AddChildParentsTheCopyAndDestroyTakesItOutAtOnce() {
		EngineHost.Reset();
		GameObject parent = new GameObject("DialogPanel");
		parent.layer = 5;
		GameObject prefab = new GameObject("dialog");
		prefab.transform.localPosition = new Vector3(3f, 4f, 0f);

		// The copy takes the parent's layer and a "(Clone)" name, and its local position is reset
		// to zero rather than kept from the prefab.
		GameObject copy = NGUITools.AddChild(parent, prefab);
		Assert.Same(parent.transform, copy.transform.parent);
		Assert.Equal("dialog(Clone)", copy.name);
		Assert.Equal(5, copy.layer);
		Assert.Equal(Vector3.zero, copy.transform.localPosition);

		NGUITools.Destroy(copy);
		// The child count is 0 right after Destroy, with no Step in between.
		Assert.Equal(0, parent.transform.childCount);
	}
}
