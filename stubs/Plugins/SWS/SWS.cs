// Stand-in for the SWS waypoint package: the files name its namespace and use nothing from it.
namespace SWS {
	internal static class NamespaceMarker {
	}
}
