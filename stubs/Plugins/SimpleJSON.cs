// Stand-in for the SimpleJSON plugin, written from its callers: JSON.Parse gives a JSONNode tree,
// with the parsing handed to Newtonsoft.Json. A missing key gives a node that equals null, whose
// Value and string form are null.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>The tree of a JSON text; null for an empty text; throws on text that is no JSON.</summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			return JSONNode.Wrap(JToken.Parse(text));
		}
	}

	public class JSONNode
	{
		internal readonly JToken token;
		internal JSONNode(JToken token) { this.token = token; }

		internal static JSONNode Wrap(JToken token)
		{
			return token is JArray ? new JSONArray((JArray)token) : new JSONNode(token);
		}

		bool Missing { get { return token == null || token.Type == JTokenType.Null; } }

		public JSONNode this[string key]
		{
			get
			{
				var obj = token as JObject;
				return Wrap(obj != null ? obj[key] : null);
			}
		}
		public JSONNode this[int index]
		{
			get
			{
				var list = token as JContainer;
				return Wrap(list != null && index >= 0 && index < list.Count ? (token is JObject ? ((JProperty)list.ElementAt(index)).Value : token[index]) : null);
			}
		}

		public int Count { get { var list = token as JContainer; return list != null ? list.Count : 0; } }
		public IEnumerable<string> Keys
		{
			get { var obj = token as JObject; return obj != null ? obj.Properties().Select(p => p.Name).ToList() : new List<string>(); }
		}

		public string Value
		{
			get
			{
				if (Missing) return null;
				var v = token as JValue;
				// An object or array gives its compact JSON text here, unlike SimpleJSON, where
				// the Value of an object or array is an empty string.
				if (v == null) return token.ToString(Newtonsoft.Json.Formatting.None);
				if (v.Type == JTokenType.Boolean) return (bool)v.Value ? "true" : "false";
				return System.Convert.ToString(v.Value, CultureInfo.InvariantCulture);
			}
		}
		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}
		public float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
		}
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) ? null : node.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(b, null)) return ReferenceEquals(a, null) || a.Missing;
			return !ReferenceEquals(a, null) && a.Equals(b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o)
		{
			var other = o as JSONNode;
			return ReferenceEquals(this, o) || other != null && JToken.DeepEquals(token, other.token);
		}
		public override int GetHashCode() { return token != null ? token.ToString().GetHashCode() : 0; }
		public override string ToString() { return token != null ? token.ToString(Newtonsoft.Json.Formatting.None) : ""; }
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JArray array) : base(array) { }
	}
}
