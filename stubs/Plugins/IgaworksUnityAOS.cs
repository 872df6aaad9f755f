// Stand-in for IGAWorks' Adbrix/LiveOps Android plugin (IGAWorks): each analytics call is logged and recorded in Calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static readonly List<string> Calls = new List<string>();
		public static Action OnLiveOpsCancelPopupBtnClick;
		public static Action OnLiveOpsPopupClick;

		/// <summary>
		/// Each call here only logs and records its name and arguments in Calls, whereas the
		/// IGAWorks plugin passes its calls to the Android SDK, so no session, push or popup
		/// follows.
		/// </summary>
		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("IgaworksUnityPluginAOS." + call);
		}

		public static void InitPlugin() { Record("InitPlugin()"); }

		public static class Common
		{
			public static void startApplication() { Record("Common.startApplication()"); }
			public static void startSession() { Record("Common.startSession()"); }
			public static void endSession() { Record("Common.endSession()"); }
			public static void setUserId(string userId) { Record("Common.setUserId(" + userId + ")"); }
		}

		public static class LiveOps
		{
			public static void initialize() { Record("LiveOps.initialize()"); }
			public static void resume() { Record("LiveOps.resume()"); }
			public static void setNotificationIconStyle(string smallIcon, string largeIcon, string color) { Record("LiveOps.setNotificationIconStyle(" + smallIcon + "," + largeIcon + "," + color + ")"); }
			public static void setLiveOpsPopupEventListener() { Record("LiveOps.setLiveOpsPopupEventListener()"); }
			public static void requestPopupResource() { Record("LiveOps.requestPopupResource()"); }
			public static void showPopUp(string spaceKey) { Record("LiveOps.showPopUp(" + spaceKey + ")"); }
			public static void cancelClientPushEvent(int eventId) { Record("LiveOps.cancelClientPushEvent(" + eventId + ")"); }
			public static void setNormalClientPushEvent(long seconds, string text, int eventId, bool alwaysShow) { Record("LiveOps.setNormalClientPushEvent(" + seconds + "," + text + "," + eventId + "," + alwaysShow + ")"); }
		}

		public static class Adbrix
		{
			public static void buy(string productKey) { Record("Adbrix.buy(" + productKey + ")"); }
		}
	}
}
