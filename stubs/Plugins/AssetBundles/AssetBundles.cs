// Stand-in for the AssetBundles manager package: the files name its namespace and use nothing from it.
namespace AssetBundles {
	internal static class NamespaceMarker {
	}
}
