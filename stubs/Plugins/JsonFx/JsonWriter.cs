// Stand-in for the JsonFx JSON library: its writer hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json {
	public class JsonWriter {
		public static string Serialize(object value) {
			return JsonConvert.SerializeObject(value);
		}
	}
}

namespace JsonFx.Json.Resolvers {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}

// The same writer under its simple name in the global namespace: most files import both JsonFx.Json and
// Newtonsoft.Json, which has a JsonWriter too, and a global type is found before either import.
public class JsonWriter : JsonFx.Json.JsonWriter {
}
