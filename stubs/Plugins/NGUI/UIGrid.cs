// NGUI stand-in: a grid and a table that lay their active children out in local space.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() {
		Reposition();
	}

	void Update() {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	// The active children in layout order.
	public List<Transform> GetChildList() {
		return NGUIMath.ActiveChildren(transform, sorting == Sorting.Alphabetic);
	}

	// Cell i goes to column i % maxPerLine of row i / maxPerLine (one line when maxPerLine is 0); Vertical swaps the axes.
	public void Reposition() {
		repositionNow = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) {
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
		}
	}
}

// Lays its active children out in rows of `columns` (one row when 0); each column is as wide as its widest child, each row
// as high as its highest, with padding around every cell.
public class UITable : MonoBehaviour {
	public enum Sorting { None, Alphabetic }

	public int columns;
	public Vector2 padding = Vector2.zero;
	public Sorting sorting = Sorting.None;
	public bool repositionNow;

	void Start() {
		Reposition();
	}

	void Update() {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition() {
		repositionNow = false;
		List<Transform> list = NGUIMath.ActiveChildren(transform, sorting == Sorting.Alphabetic);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] b = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++) {
			// Extent of the child's widgets around its own position, in the table's space.
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(transform, list[i]);
			b[i].center -= list[i].localPosition;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++) {
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++) {
				int i = r * cols + c;
				Transform t = list[i];
				t.localPosition = new Vector3(x + padding.x - b[i].min.x, y - padding.y - b[i].max.y, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
	}
}
