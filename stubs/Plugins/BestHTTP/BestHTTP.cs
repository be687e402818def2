// Stand-in for the BestHTTP client: the files name its namespace and use nothing from it.
namespace BestHTTP {
	internal static class NamespaceMarker {
	}
}
