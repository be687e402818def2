// NGUI stand-in: widgets keep the state the game sets and reads (colour, alpha, size, depth, pivot); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}

	public Vector2 localSize {
		get { return new Vector2(width, height); }
	}

	// Where the pivot sits inside the rectangle: 0 = left/bottom edge, 1 = right/top edge.
	internal Vector2 pivotOffset {
		get {
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// The widget's rectangle in its own local space: x from min.x to max.x, y from min.y to max.y.
	internal void GetRect(out Vector2 min, out Vector2 max) {
		Vector2 o = pivotOffset;
		min = new Vector2(-o.x * width, -o.y * height);
		max = new Vector2((1f - o.x) * width, (1f - o.y) * height);
	}
}
