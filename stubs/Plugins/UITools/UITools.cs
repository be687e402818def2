// Stand-in for the UITools package: the files name its namespace and use nothing from it.
namespace UITools {
	internal static class NamespaceMarker {
	}
}
