// Stand-in for LitJson's JsonData (LitJson): a JSON value (object, array or scalar), read and written as LitJson does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LitJson
{
	public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public class JsonData
	{
		JsonType type;
		OrderedDictionary<string, JsonData> obj;
		List<JsonData> list;
		string str;
		long num;
		double dbl;
		bool flag;

		public JsonData() { }
		public JsonData(int value) { type = JsonType.Int; num = value; }
		public JsonData(long value) { type = JsonType.Long; num = value; }
		public JsonData(double value) { type = JsonType.Double; dbl = value; }
		public JsonData(bool value) { type = JsonType.Boolean; flag = value; }
		public JsonData(string value) { type = JsonType.String; str = value; }

		public bool IsArray { get { return type == JsonType.Array; } }
		public bool IsObject { get { return type == JsonType.Object; } }

		// LitJson: an uninitialised value becomes an object or array on first use as one; a scalar used so throws.
		OrderedDictionary<string, JsonData> EnsureDictionary()
		{
			if (type == JsonType.None) { type = JsonType.Object; obj = new OrderedDictionary<string, JsonData>(); }
			if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			return obj;
		}

		List<JsonData> EnsureList()
		{
			if (type == JsonType.None) { type = JsonType.Array; list = new List<JsonData>(); }
			if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
			return list;
		}

		public int Count
		{
			get
			{
				if (type == JsonType.Object) return obj.Count;
				if (type == JsonType.Array) return list.Count;
				throw new InvalidOperationException("Instance of JsonData is not a dictionary or a list");
			}
		}

		public ICollection<string> Keys { get { return EnsureDictionary().Keys; } }

		// A missing key throws KeyNotFoundException, as in LitJson; callers check Keys.Contains first.
		public JsonData this[string key]
		{
			get { return EnsureDictionary()[key]; }
			set { EnsureDictionary()[key] = value; }
		}

		public JsonData this[int index]
		{
			get
			{
				if (type == JsonType.Object) return obj.GetAt(index).Value;
				return EnsureList()[index];
			}
			set
			{
				if (type == JsonType.Object) obj.SetAt(index, value);
				else EnsureList()[index] = value;
			}
		}

		public int Add(JsonData value)
		{
			EnsureList().Add(value);
			return list.Count - 1;
		}

		public static implicit operator JsonData(int value) { return new JsonData(value); }
		public static implicit operator JsonData(long value) { return new JsonData(value); }
		public static implicit operator JsonData(double value) { return new JsonData(value); }
		public static implicit operator JsonData(bool value) { return new JsonData(value); }
		public static implicit operator JsonData(string value) { return new JsonData(value); }

		static InvalidCastException Bad(string what) { return new InvalidCastException("Instance of JsonData doesn't hold " + what); }

		public static explicit operator int(JsonData data)
		{
			if (data.type != JsonType.Int && data.type != JsonType.Long) throw Bad("an int");
			return checked((int)data.num);
		}

		public static explicit operator long(JsonData data)
		{
			if (data.type != JsonType.Int && data.type != JsonType.Long) throw Bad("a long");
			return data.num;
		}

		public static explicit operator double(JsonData data)
		{
			if (data.type == JsonType.Int || data.type == JsonType.Long) return data.num;
			if (data.type != JsonType.Double) throw Bad("a double");
			return data.dbl;
		}

		public static explicit operator float(JsonData data) { return (float)(double)data; }

		public static explicit operator bool(JsonData data)
		{
			if (data.type != JsonType.Boolean) throw Bad("a boolean");
			return data.flag;
		}

		public static explicit operator string(JsonData data)
		{
			if (data.type != JsonType.String) throw Bad("a string");
			return data.str;
		}

		// The plain value as text: a number's digits, a string's contents, a bool as "True"/"False".
		public override string ToString()
		{
			switch (type)
			{
				case JsonType.Object: return "JsonData object";
				case JsonType.Array: return "JsonData array";
				case JsonType.String: return str;
				case JsonType.Int:
				case JsonType.Long: return num.ToString(CultureInfo.InvariantCulture);
				// Uses the invariant culture; LitJson's ToString uses the current culture, so
				// under a comma-decimal culture it gives 1,5 where this stub gives 1.5.
				case JsonType.Double: return dbl.ToString(CultureInfo.InvariantCulture);
				case JsonType.Boolean: return flag.ToString();
			}
			return "Uninitialized JsonData";
		}

		public string ToJson()
		{
			StringBuilder sb = new StringBuilder();
			Write(this, sb);
			return sb.ToString();
		}

		static void Write(JsonData d, StringBuilder sb)
		{
			if (d == null) { sb.Append("null"); return; }
			switch (d.type)
			{
				case JsonType.Object:
					sb.Append('{');
					sb.AppendJoin(",", d.obj.Select(kv => System.Text.Json.JsonSerializer.Serialize(kv.Key) + ":" + (kv.Value == null ? "null" : kv.Value.ToJson())));
					sb.Append('}');
					break;
				case JsonType.Array:
					sb.Append('[');
					sb.AppendJoin(",", d.list.Select(v => v == null ? "null" : v.ToJson()));
					sb.Append(']');
					break;
				case JsonType.String: sb.Append(System.Text.Json.JsonSerializer.Serialize(d.str)); break;
				case JsonType.Double:
					string s = d.dbl.ToString("R", CultureInfo.InvariantCulture);
					sb.Append(s);
					if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) sb.Append(".0");
					break;
				case JsonType.Boolean: sb.Append(d.flag ? "true" : "false"); break;
				case JsonType.None: sb.Append("null"); break;
				default: sb.Append(d.ToString()); break;
			}
		}

		// From System.Text.Json's parse tree; JSON null becomes a null reference, as LitJson gives.
		internal static JsonData From(System.Text.Json.JsonElement e)
		{
			switch (e.ValueKind)
			{
				case System.Text.Json.JsonValueKind.Object:
					JsonData o = new JsonData();
					o.EnsureDictionary();
					foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) o.obj[p.Name] = From(p.Value);
					return o;
				case System.Text.Json.JsonValueKind.Array:
					JsonData a = new JsonData();
					a.EnsureList();
					foreach (System.Text.Json.JsonElement v in e.EnumerateArray()) a.list.Add(From(v));
					return a;
				case System.Text.Json.JsonValueKind.String: return new JsonData(e.GetString());
				case System.Text.Json.JsonValueKind.Number:
					int i;
					long l;
					if (e.TryGetInt32(out i)) return new JsonData(i);
					if (e.TryGetInt64(out l)) return new JsonData(l);
					return new JsonData(e.GetDouble());
				case System.Text.Json.JsonValueKind.True: return new JsonData(true);
				case System.Text.Json.JsonValueKind.False: return new JsonData(false);
			}
			return null;
		}
	}
}
