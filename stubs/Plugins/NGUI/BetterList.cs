// NGUI stand-in: BetterList<T>, a plain growing list with the members the game calls.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T> {
	readonly List<T> items = new List<T>();

	public int size {
		get { return items.Count; }
	}

	public T this[int i] {
		get { return items[i]; }
		set { items[i] = value; }
	}

	public void Add(T item) {
		items.Add(item);
	}

	public void Insert(int index, T item) {
		items.Insert(index, item);
	}

	public bool Remove(T item) {
		return items.Remove(item);
	}

	public void RemoveAt(int index) {
		items.RemoveAt(index);
	}

	// Removes and returns the last item (default when empty).
	public T Pop() {
		if (items.Count == 0) {
			return default(T);
		}
		T last = items[items.Count - 1];
		items.RemoveAt(items.Count - 1);
		return last;
	}

	public bool Contains(T item) {
		return items.Contains(item);
	}

	public int IndexOf(T item) {
		return items.IndexOf(item);
	}

	public void Clear() {
		items.Clear();
	}

	// A new list holding the same items.
	public BetterList<T> Clone() {
		BetterList<T> copy = new BetterList<T>();
		copy.items.AddRange(items);
		return copy;
	}

	// Stable sort: items that compare equal keep their order.
	public void Sort(System.Comparison<T> comparer) {
		for (int i = 1; i < items.Count; i++) {
			T item = items[i];
			int j = i - 1;
			while (j >= 0 && comparer(items[j], item) > 0) {
				items[j + 1] = items[j];
				j--;
			}
			items[j + 1] = item;
		}
	}

	public IEnumerator<T> GetEnumerator() {
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
