// Stand-in for Vungle's Unity SDK (Vungle): ads are not shown; each call is logged and recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

public static class Vungle
{
	public static readonly List<string> Calls = new List<string>();

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("Vungle." + call);
	}

	public static void init(string androidAppId, string iosAppId, string windowsAppId) { Record("init(" + androidAppId + ")"); }
	public static void onPause() { Record("onPause()"); }
	public static void onResume() { Record("onResume()"); }
}
