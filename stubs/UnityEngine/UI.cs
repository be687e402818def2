// Engine stand-in: namespace UnityEngine.UI, which a file names in a using line and takes nothing from.
namespace UnityEngine.UI {
	internal static class Namespace { }
}
