// Stand-in for the Mathfx interpolation helpers: the files name the namespace and use nothing from it.
namespace Mathfx {
	internal static class NamespaceMarker {
	}
}
