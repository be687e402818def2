// Stand-in for the Carrot package: the files name its namespace and use nothing from it.
namespace Carrot {
	internal static class NamespaceMarker {
	}
}
