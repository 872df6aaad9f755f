// Stand-in for Facebook.MiniJSON (Facebook SDK): src names the namespace in `using` but calls nothing in it.
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
