// Stand-in for Unity's assets and rendering/audio components (UnityEngine): Resources gives blank placeholders; values are kept, nothing drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		/// <summary>
		/// Unity's non-generic Load(path) asks for any Object at the path. This one asks for a
		/// GameObject.
		/// </summary>
		public static Object Load(string path) => Load(path, typeof(GameObject));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// No asset files exist: a path gives a blank placeholder of the asked type (a prefab is an empty GameObject), made once per path and type.
		public static Object Load(string path, Type type)
		{
			// Unity returns null for a path with no asset. Here every path gives an object.
			if (type == typeof(Object)) type = typeof(GameObject);
			var key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out var o) && o) return o;
			var name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, false) { placeholder = true, asset = true };
				o = type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			else if (type == typeof(TextAsset)) o = new TextAsset(ReadText(path));
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return cache[key] = o;
		}
		// Text assets are read from the folder named by the setting "ResourcesDir" (default: Resources beside the program) when a file path.* is there; else blank.
		static string ReadText(string path)
		{
			var dir = Engine.Setting("ResourcesDir", Path.Combine(AppContext.BaseDirectory, "Resources"));
			var full = dir == null ? null : Path.Combine(dir, path);
			var file = full == null || !Directory.Exists(Path.GetDirectoryName(full)) ? null
				: Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault();
			return file == null ? "" : File.ReadAllText(file);
		}
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text => content;
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object> { ["_Color"] = Color.white, ["_MainTex"] = null };
		internal Material() { }
		public Material(Material source) { props = new Dictionary<string, object>(source.props); renderQueue = source.renderQueue; name = source.name; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public bool HasProperty(string name) => props.ContainsKey(name);
		public void SetColor(string name, Color value) => props[name] = value;
		public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : default;
		public void SetTexture(string name, Texture value) => props[name] = value;
		public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared, own;
		public Material sharedMaterial { get => shared ??= new Material(); set { shared = value; own = null; } }
		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material { get => own ??= new Material(sharedMaterial); set { own = value; } }
		/// <summary>
		/// Unity gives one instanced copy per material slot. This array always holds exactly one.
		/// </summary>
		public Material[] materials => new[] { material };
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool loop = true;
		bool playing;
		/// <summary>
		/// In Unity a non-looping system stops playing once its particles are done. Here isPlaying
		/// stays true until Stop, and loop is never read.
		/// </summary>
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop;
		bool playing;
		double startedAt;
		// Playing lasts the clip's length (unless looping); there is no sound.
		public bool isPlaying => playing && (loop || clip != null && Engine.time - startedAt < clip.length);
		public void Play() { playing = clip != null; startedAt = Engine.time; }
		public void Stop() { playing = false; }
	}
	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1f;
	}

	public class Camera : Behaviour
	{
		static Camera currentCam;
		public float fieldOfView = 60f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				var cams = allCameras;
				// Unity's main is only an enabled camera tagged MainCamera, else null. This falls
				// back to the first enabled camera of any tag.
				return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
		public static Camera current => currentCam ? currentCam : null;
		public static void SetupCurrent(Camera cam) { currentCam = cam; }
		public float aspect => Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height);

		// A plain perspective (or orthographic) projection over the camera's part of the screen.
		Vector3 ViewportFromScreen(Vector3 p) => new Vector3((p.x - Screen.width * rect.x) / (Screen.width * rect.width), (p.y - Screen.height * rect.y) / (Screen.height * rect.height), p.z);
		Vector3 LocalFromViewport(Vector3 v, float z)
		{
			float nx = v.x * 2 - 1, ny = v.y * 2 - 1;
			if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
			var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * t * aspect * z, ny * t * z, z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			var local = LocalFromViewport(ViewportFromScreen(p), 1f);
			var rot = transform.rotation;
			return orthographic ? new Ray(transform.position + rot * new Vector3(local.x, local.y, 0), rot * Vector3.forward) : new Ray(transform.position, rot * local);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * LocalFromViewport(ViewportFromScreen(p), p.z);
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float hx, hy;
			if (orthographic) { hx = orthographicSize * aspect; hy = orthographicSize; }
			else { var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); hx = t * aspect * l.z; hy = t * l.z; }
			return new Vector3((l.x / hx + 1) / 2, (l.y / hy + 1) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var v = WorldToViewportPoint(w);
			return new Vector3(Screen.width * (rect.x + v.x * rect.width), Screen.height * (rect.y + v.y * rect.height), v.z);
		}
	}
}
