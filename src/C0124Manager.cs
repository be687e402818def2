/*
 * Uses the base UnitManager behavior with nothing overridden.
 */
using UnityEngine;
using Spine;

public class C0124Manager : UnitManager {
	public C0124Manager() : base() {}
}
