// Stand-in for the DOTween tweening package: the files name its namespace and use nothing from it.
namespace DG.Tweening {
	internal static class NamespaceMarker {
	}
}
