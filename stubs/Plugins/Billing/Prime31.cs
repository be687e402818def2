// Stand-in for the Prime31 store plug-in: the product entry that the store lists (it lists none), the base of its GUI
// helpers, and the REST kit namespaces that the files name.
using UnityEngine;

namespace Prime31 {
	public class GoogleSkuInfo {
		public string price;
		public string priceCurrencyCode;
	}

	public class MonoBehaviourGUI : MonoBehaviour {
	}
}

namespace com.P31.RestKit {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}

namespace P31RestKit {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}
