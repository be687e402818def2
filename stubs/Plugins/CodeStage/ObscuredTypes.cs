// Stand-in for the CodeStage anti-cheat toolkit: the files name its namespace and use nothing from it.
namespace CodeStage.AntiCheat.ObscuredTypes {
	internal static class NamespaceMarker {
	}
}
