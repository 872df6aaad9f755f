// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP made at construction, done on the next frame; fixed hosts mapped by "HostMap".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly int frame;
		readonly byte[] body;
		readonly string err;
		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			frame = Engine.frameCount;
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						else if (req.Content != null) { req.Content.Headers.Remove("Content-Type"); req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value); }
				// The request runs to completion inside the constructor and blocks the caller for
				// up to the 30-second timeout, whereas Unity's WWW downloads in the background
				// while the game keeps running.
				using var resp = client.Send(req);
				using var ms = new System.IO.MemoryStream();
				resp.Content.ReadAsStream().CopyTo(ms);
				body = ms.ToArray();
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { body = new byte[0]; err = e.Message; }
		}

		// "HostMap" = "game-server.example=127.0.0.1:PORT;..." sends requests for those hosts to the loopback stand-in.
		static string MapHost(string url)
		{
			var u = new UriBuilder(url);
			foreach (var pair in Engine.Setting("HostMap", "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = pair.Split('=');
				if (kv.Length != 2 || !u.Host.Equals(kv[0].Trim(), StringComparison.OrdinalIgnoreCase)) continue;
				var hp = kv[1].Trim().Split(':');
				u.Host = hp[0];
				u.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
			}
			return u.Uri.AbsoluteUri;
		}

		/// <summary>
		/// Completion depends only on frames: the request counts as done from the frame after
		/// construction, whatever the network did, unlike Unity, where isDone turns true when the
		/// download ends.
		/// </summary>
		public bool isDone => Engine.frameCount > frame;
		/// <summary>
		/// Only 0 or 1 is reported, never the fraction in between that Unity gives.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? body : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(body).TrimStart('\uFEFF') : "";
		/// <summary>
		/// The empty body releases nothing, whereas Unity's Dispose aborts and frees the download.
		/// </summary>
		public void Dispose() { }
	}
}
