// Stand-in for the SimpleJSON library: its nodes read a JSON tree held by Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON {
	public class JSONNode {
		// The token read, or null where the key or index is not there.
		protected readonly JToken token;

		internal JSONNode(JToken token) {
			this.token = token;
		}

		internal static JSONNode Wrap(JToken token) {
			return token is JArray ? new JSONArray((JArray)token) : new JSONNode(token);
		}

		public JSONNode this[string key] {
			get { return Wrap(token is JObject ? ((JObject)token)[key] : null); }
		}

		public JSONNode this[int index] {
			get { return Wrap(token is JArray && index >= 0 && index < ((JArray)token).Count ? token[index] : null); }
		}

		public string Value {
			get { return token == null || token.Type == JTokenType.Null ? null : token is JValue ? ((JValue)token).ToString(System.Globalization.CultureInfo.InvariantCulture) : token.ToString(Formatting.None); }
		}

		public int AsInt {
			get {
				int value;
				return int.TryParse(Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
			}
		}

		public JSONArray AsArray {
			get { return this as JSONArray; }
		}

		public override string ToString() {
			return token == null ? string.Empty : token.ToString(Formatting.None);
		}

		public static implicit operator string(JSONNode node) {
			return node == null ? null : node.Value;
		}
	}

	public class JSONArray : JSONNode {
		internal JSONArray(JArray array) : base(array) {
		}

		public int Count {
			get { return ((JArray)token).Count; }
		}
	}
}

namespace SimpleJson {
	// The files name this namespace and use nothing from it.
	internal static class NamespaceMarker {
	}
}
