// Stand-in for the Corona SDK's Android binding: the files name its namespace and use nothing from it.
namespace Com.Ansca.Corona {
	internal static class NamespaceMarker {
	}
}
