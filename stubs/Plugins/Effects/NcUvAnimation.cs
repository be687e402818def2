// Stand-in for the effect tool's texture-scrolling animation: nothing is drawn, so it only keeps its setting.
using UnityEngine;

public class NcUvAnimation : MonoBehaviour {
	public bool m_bIgnoreTimeScale;
}
