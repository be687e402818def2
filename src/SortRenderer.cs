/*
 * Copies sortOrder into the attached Renderer's sortingOrder once at Start, when a Renderer
 * exists.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class SortRenderer : MonoBehaviour {

	public int sortOrder;
	void Start() {

		Renderer targetRenderer = GetComponent<Renderer>();
		if (targetRenderer != null)
			targetRenderer.sortingOrder = sortOrder;
	}
}
