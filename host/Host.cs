// The engine's part: starts the game server stand-in, points the settings at it, builds the intro scene and runs the
// commands that stand in for the screen and touch (frames, click, type, key, tree, touch, quit).
using System;
using System.IO;
using System.Text;
using GameServer;
using UnityEngine;

public static class Host
{
	public static GameServerStandIn Server { get; private set; }
	public static bool Done { get; private set; }
	/// <summary>
	/// Path of the PlayerPrefs file Start made; Stop deletes only this one. It stays null when the
	/// caller set PlayerPrefsPath.
	/// </summary>
	static string freshPrefs;

	// Starts the server on a free loopback port, registers the scenes and loads the intro scene (built by the first frame).
	// Each start is a fresh install (new PlayerPrefs file) unless the PlayerPrefsPath setting names one.
	public static GameServerStandIn Start()
	{
		if (Engine.Setting("PlayerPrefsPath", null) == null)
			Engine.Settings["PlayerPrefsPath"] = freshPrefs = Path.Combine(Path.GetTempPath(), "goh-host-" + Guid.NewGuid().ToString("N") + ".json");
		Server = new GameServerStandIn();
		string url = Server.Start();
		string authority = new Uri(url).Authority;
		Engine.Settings["ServerUrl"] = url;
		Engine.Settings["HostMap"] = "game-server.example=" + authority + ";game-data.example=" + authority;
		Scenes.Register();
		// Cleared so that after a quit, a new Start runs scripts again.
		Done = false;
		Engine.LoadScene(Scenes.Intro);
		Engine.Frame();
		return Server;
	}

	public static void Stop()
	{
		if (Server != null)
			Server.Stop();
		Server = null;
		Engine.Reset();
		// A PlayerPrefsPath the caller supplied is neither deleted nor removed.
		if (freshPrefs != null)
		{
			File.Delete(freshPrefs);
			Engine.Settings.Remove("PlayerPrefsPath");
			freshPrefs = null;
		}
	}

	// Runs one command; returns what it prints ("" for most).
	public static string Run(string command)
	{
		string line = command.Trim();
		int space = line.IndexOf(' ');
		// "frames 10" gives verb "frames" and arg "10"; a bare "quit" gives arg "".
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		string result = "";
		switch (verb)
		{
			case "frames":
				// A non-number throws FormatException, which RunScript prints as a bad command.
				Engine.Frames(int.Parse(arg));
				break;
			case "click":
				result = Act(arg, go => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver), true);
				break;
			case "type":
				// `"a b/c" hello` gives path `a b/c`; `a/b hello` gives path `a/b`. If the closing
				// quote is missing, Substring throws ArgumentOutOfRangeException, which is
				// reported as a bad command.
				string path = arg.StartsWith("\"") ? arg.Substring(1, arg.IndexOf('"', 1) - 1) : arg.Split(' ')[0];
				// Text starts after the closing quote and one space (3 chars), or after one space.
				// Extra leading spaces stay in the text, and Math.Min gives "" when there is no
				// text.
				string text = arg.Substring(Math.Min(arg.Length, path.Length + (arg.StartsWith("\"") ? 3 : 1)));
				result = Act(path, go =>
				{
					UIInput input = go.GetComponent<UIInput>();
					if (input == null)
						throw new ArgumentException("no input at " + path);
					input.value = text;
					input.Submit();
				});
				break;
			case "key":
				// Case is ignored; an unknown key name throws ArgumentException.
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				break;
			case "pause":
			case "resume":
				Engine.Pause(verb == "pause");
				break;
			case "tree":
				result = Tree(arg);
				break;
			case "touch":
				int frames = 1, last = arg.LastIndexOf(' ');
				// A trailing integer word is taken as the frame count: "Button 5" holds "Button"
				// for 5 frames. Without one the count is 1.
				if (last > 0 && int.TryParse(arg.Substring(last + 1), out int n))
				{
					frames = n;
					arg = arg.Substring(0, last);
				}
				result = Camera.main == null ? "no main camera\n" : Act(arg, go => Touch(go, frames));
				break;
			case "quit":
				Done = true;
				break;
			default:
				result = "unknown command: " + verb + "\n";
				break;
		}
		// Application.Quit inside the game ends the script after whatever command caused it.
		if (Engine.QuitRequested)
			Done = true;
		return result;
	}

	// Runs the commands in input until quit, the game's Application.Quit or the end, echoing each ("> cmd") to output.
	public static void RunScript(TextReader input, TextWriter output)
	{
		string line;
		// Done is checked before reading, so no line after a quit is consumed.
		while (!Done && (line = input.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			output.WriteLine("> " + line.Trim());
			try { output.Write(Run(line)); }
			catch (Exception e) when (e is FormatException || e is ArgumentException) { output.WriteLine("bad command: " + e.Message); }
			output.Flush();
		}
	}

	// The active object at path: "a/b/c" from any active object named a (as GameObject.Find), without making missing ones.
	public static GameObject Find(string path)
	{
		// Leading and trailing slashes are ignored, so "/a/b/" finds the same object as "a/b".
		string[] parts = Unquote(path).Trim('/').Split('/');
		foreach (GameObject root in Engine.Roots)
		{
			GameObject found = Find(root.transform, parts);
			if (found != null)
				return found;
		}
		return null;
	}

	static GameObject Find(Transform t, string[] parts)
	{
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeSelf)
			return null;
		// If the rest of the path fails under this match, the search goes on deeper. The first hit
		// in depth-first order wins.
		if (t.name == parts[0])
		{
			Transform cur = t;
			for (int i = 1; cur != null && i < parts.Length; i++)
				cur = Child(cur, parts[i]);
			if (cur != null)
				return cur.gameObject;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject found = Find(t.GetChild(i), parts);
			if (found != null)
				return found;
		}
		return null;
	}

	static Transform Child(Transform t, string name)
	{
		// Inactive children with the same name are passed over.
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).name == name && t.GetChild(i).gameObject.activeSelf)
				return t.GetChild(i);
		return null;
	}

	static string Act(string path, Action<GameObject> act, bool click = false)
	{
		GameObject go = Find(path);
		if (go == null)
			return "no active object at " + path + "\n";
		if (click && Array.Exists(go.GetComponents<Collider>(), c => !c.enabled))
			return "collider disabled at " + path + "\n";		// NGUI's camera reaches only enabled colliders
		act(go);
		return "";
	}

	// A finger held for n frames on the screen point of go (through Camera.main), following it while it lasts; then lifted.
	static void Touch(GameObject go, int frames)
	{
		for (int i = 0; i < frames && !Engine.QuitRequested; i++)
		{
			// The destroyed-object check keeps the last screen point once go is gone.
			if (go && Camera.main)
				Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
			// The first frame is Began and every later frame is Stationary; no Moved phase is
			// sent.
			Input.touches = new[] { new Touch { position = Input.mousePosition, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } };
			Engine.Frame();
		}
		// The finger is lifted by an empty touch list, with no Ended phase.
		Input.touches = new Touch[0];
	}

	// The active objects under path (or every root), indented, with each shown label's text and sprite's name.
	public static string Tree(string path = "")
	{
		StringBuilder sb = new StringBuilder();
		if (path.Length == 0)
		{
			foreach (GameObject root in Engine.Roots)
				Tree(root.transform, 0, sb);
		}
		else
		{
			GameObject go = Find(path);
			if (go == null)
				return "no active object at " + path + "\n";
			Tree(go.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Tree(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
			return;
		sb.Append(' ', depth * 2).Append(t.name);
		foreach (UILabel label in t.gameObject.GetComponents<UILabel>())
			if (label.enabled)
				sb.Append("  \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		foreach (UISprite sprite in t.gameObject.GetComponents<UISprite>())
			if (sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
				sb.Append("  [").Append(sprite.spriteName).Append(']');
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
			Tree(t.GetChild(i), depth + 1, sb);
	}

	static string Unquote(string s)
	{
		return s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
	}
}
