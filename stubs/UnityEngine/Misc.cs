// Stand-in for Unity's Time, Debug, Application, Input, Screen, SystemInfo, Social (UnityEngine): settings-driven, no device.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public static class Time
	{
		/// <summary>
		/// Each frame here counts as exactly 1/30 s, scaled by timeScale for deltaTime, whereas
		/// Unity's deltaTime is the measured length of the last frame. fixedDeltaTime also starts
		/// at this step rather than Unity's default of 0.02.
		/// </summary>
		public const float step = 1f / 30f;
		public static float timeScale = 1f;
		public static float deltaTime => step * timeScale;
		public static float unscaledDeltaTime => step;
		public static float fixedDeltaTime { get; set; } = step;
		public static float time => (float)Engine.time;
		public static float fixedTime => (float)Engine.time;
		public static float realtimeSinceStartup => (float)Engine.realTime;
		public static int frameCount => Engine.frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + (message?.ToString() ?? "Null"));
		public static void LogError(object message, Object context) => LogError(message);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, SamsungTVPlayer = 28 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform => (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Engine.Setting("Platform", "Android"));
		public static SystemLanguage systemLanguage => (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Engine.Setting("Language", "English"));
		public static string absoluteURL => Engine.Setting("AbsoluteURL", "");
		public static string loadedLevelName => Engine.loadedLevelName;
		public static void LoadLevel(string name) => Engine.LoadLevel(name, false);
		public static void LoadLevelAdditive(string name) => Engine.LoadLevel(name, true);
		/// <summary>
		/// This only logs and sets a flag the host reads, unlike a Unity player, which shuts down
		/// on this call.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); Engine.LastOpenedUrl = url; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Engine.Setting("DeviceId", "test-device");
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	// What the host feeds: keys (and mouse buttons as KeyCode.Mouse0..2) through Engine.PressKey, the pointer and touches here.
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => Engine.keysNow.Contains(key);
		// A touch is also the left button (Unity's simulateMouseWithTouches): down on its first frame, held while it lasts.
		public static bool GetMouseButtonDown(int button) => Engine.keysNow.Contains(KeyCode.Mouse0 + button) || button == 0 && touchCount > 0 && touches[0].phase == TouchPhase.Began;
		// Held: the host's press lasts its one frame.
		public static bool GetMouseButton(int button) => Engine.keysNow.Contains(KeyCode.Mouse0 + button) || button == 0 && touchCount > 0;
	}

	// Sign-in stand-in: one test account whose id is the setting "AccountId"; the value "fail" makes Authenticate fail.
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
		internal static bool signedIn;
		class LocalUser : ILocalUser
		{
			string Account => Engine.Setting("AccountId", "test-account");
			public string id => signedIn ? Account : "0";
			public string userName => signedIn ? Account : "";
			public bool authenticated => signedIn;
			public void Authenticate(Action<bool> callback) { signedIn = Account != "fail"; callback?.Invoke(signedIn); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
