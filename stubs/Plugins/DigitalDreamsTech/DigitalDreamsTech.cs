// Stand-in for the DigitalDreamsTech package: the files name its namespace and use nothing from it.
namespace DigitalDreamsTech.Common {
	internal static class NamespaceMarker {
	}
}
