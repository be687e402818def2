// Stand-in for the Tapjoy SDK's Unity binding: the runtime callbacks base, the Android binding (nothing to install) and the SDK namespace.
namespace TapjoyUnity {
	public abstract class TapjoyRuntimeCallbacks {
		public abstract string GetFyberUserId();
	}
}

namespace TapjoyUnity.Internal {
	public static class ApiBindingAndroid {
		public static void Install() {
		}
	}
}

namespace Tapjoy {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}
