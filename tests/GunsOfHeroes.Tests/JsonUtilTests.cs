/*
 * Checks that JsonUtil's safe readers return a present field's value and otherwise 0, an empty
 * string or null. A value of the wrong kind, such as "lots" or 1.5 read as Int32, also gives 0
 * instead of throwing. 9000000001 is past the Int32 range, so it needs the long reader.
 */
using LitJson;
using Xunit;

public class JsonUtilTests
{
	[Fact]
	public void SafeReadersGiveTheValueOrZeroOrEmpty()
	{
		JsonData json = JsonMapper.ToObject("{\"result\": 200, \"UserSN\": 9000000001, \"message\": \"ok\", \"Gold\": \"lots\", \"Rate\": 1.5}");

		Assert.Equal(200, JsonUtil.GetSafeInt32(json, "result"));
		Assert.Equal(9000000001L, JsonUtil.GetSafelong(json, "UserSN"));
		Assert.Equal("ok", JsonUtil.GetSafeString(json, "message"));
		Assert.Equal(1.5f, JsonUtil.GetSafeFloat(json, "Rate"));

		Assert.Equal(0, JsonUtil.GetSafeInt32(json, "missing"));
		Assert.Equal(string.Empty, JsonUtil.GetSafeString(json, "missing"));
		Assert.Null(JsonUtil.GetSafeJsonObj(json, "missing"));

		Assert.Equal(0, JsonUtil.GetSafeInt32(json, "Gold"));
		Assert.Equal(0, JsonUtil.GetSafeInt32(json, "Rate"));
	}
}
