// Stand-in for LitJson's JsonMapper (LitJson): JSON text to JsonData or to a class's public members, and back.
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		static readonly JsonSerializerOptions MapOptions = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		public static JsonData ToObject(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, ReadOptions))
					return JsonData.From(doc.RootElement);
			}
			catch (System.Text.Json.JsonException e)
			{
				throw new JsonException("Invalid JSON: " + e.Message, e);
			}
		}

		public static T ToObject<T>(string json)
		{
			try
			{
				return JsonSerializer.Deserialize<T>(json, MapOptions);
			}
			catch (System.Text.Json.JsonException e)
			{
				throw new JsonException("Can't map JSON onto " + typeof(T).Name + ": " + e.Message, e);
			}
		}

		public static string ToJson(object obj)
		{
			JsonData data = obj as JsonData;
			if (data != null) return data.ToJson();
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), MapOptions);
		}
	}
}
