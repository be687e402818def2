// Stand-in for the PlayMaker visual scripting package: the files name its namespace and use nothing from it.
namespace HutongGames.PlayMaker {
	internal static class NamespaceMarker {
	}
}
