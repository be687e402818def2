// Stand-in for the Smart Localization package: the files name its namespace and use nothing from it.
namespace SmartLocalization {
	internal static class NamespaceMarker {
	}
}
