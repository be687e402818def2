// Stand-in for the JSONObject library: a node of a JSON tree read by Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject {
	readonly JToken token;
	// The children of an array or object, in order.
	public List<JSONObject> list = new List<JSONObject>();

	public JSONObject(string json) : this(JToken.Parse(json)) {
	}

	JSONObject(JToken token) {
		this.token = token;
		if (token is JArray) {
			foreach (JToken child in (JArray)token) {
				list.Add(new JSONObject(child));
			}
		} else if (token is JObject) {
			foreach (JProperty property in ((JObject)token).Properties()) {
				list.Add(new JSONObject(property.Value));
			}
		}
	}

	public JSONObject this[int index] {
		get { return list[index]; }
	}

	// The field's node, or null where the object has no such field.
	public JSONObject GetField(string name) {
		JToken field = token is JObject ? ((JObject)token)[name] : null;
		return field == null ? null : new JSONObject(field);
	}

	public override string ToString() {
		return token.ToString(Formatting.None);
	}
}
