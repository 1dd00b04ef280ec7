// Stands in for MiniJSON (Calvin Rien's MiniJSON.Json), written over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Dictionary<string,object>, List<object>, long, double, string, bool or null; invalid text gives null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException) { return null; }
			catch (ArgumentException) { return null; }
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
				return d;
			case JsonValueKind.Array:
				var l = new List<object>();
				foreach (JsonElement i in e.EnumerateArray()) l.Add(ToObject(i));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long n;
				if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out n)) return n;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		// Strings, bools, numbers, IList, IDictionary and null; anything else is written as its ToString().
		public static string Serialize(object obj)
		{
			using (var ms = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(ms)) Write(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is IDictionary dict)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry en in dict) { w.WritePropertyName(en.Key.ToString()); Write(w, en.Value); }
				w.WriteEndObject();
			}
			else if (v is IList list)
			{
				w.WriteStartArray();
				foreach (object i in list) Write(w, i);
				w.WriteEndArray();
			}
			else if (v is char c) w.WriteStringValue(c.ToString());
			else if (v is float f) { if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture)); }
			else if (v is double || v is decimal)
			{
				double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
				if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
			}
			else if (v is int || v is uint || v is long || v is sbyte || v is byte || v is short || v is ushort)
				w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			else if (v is ulong ul) w.WriteNumberValue(ul);
			else w.WriteStringValue(v.ToString());
		}
	}
}
