// Stand-in for JsonFx.Json (JsonFx): src names the namespace in `using` but calls nothing in it.
namespace JsonFx.Json
{
	public class JsonReader
	{
	}
}
