// Stand-in for the game's HTTP server (Guns of Heroes game server): answers GOG/<group>/<name>/... and GOH/<file> from data/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class GameServerStandIn
	{
		HttpListener listener;
		Thread loop;
		readonly Dictionary<string, string> answers = new Dictionary<string, string>();
		readonly Dictionary<string, string> forms = new Dictionary<string, string>();

		readonly string dataDir = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");

		// Starts on a free loopback port and returns the base URL, "http://127.0.0.1:PORT/".
		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			string baseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			loop = new Thread(Serve) { IsBackground = true, Name = "GameServerStandIn" };
			loop.Start();
			return baseUrl;
		}

		public void Stop()
		{
			if (listener == null)
				return;
			listener.Close();
			loop.Join();
			listener = null;
			lock (answers)
				answers.Clear();
		}

		// Answers `route` ("GOG/user/login", "GOH/serverinfo.json") with `json` instead of its file until Stop.
		public void Answer(string route, string json)
		{
			lock (answers)
				answers[route.Trim('/')] = json;
		}

		// The form (URL-encoded) last sent to `route`: what the client told the server.
		public string LastForm(string route)
		{
			lock (answers)
				return forms.TryGetValue(route, out string form) ? form : null;
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
				try { Reply(ctx); }
				catch (Exception e) when (e is HttpListenerException || e is IOException) { }
			}
		}

		void Reply(HttpListenerContext ctx)
		{
			string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
			string route = null, file = null;
			if (parts.Length >= 3 && parts[0] == "GOG")
			{
				route = "GOG/" + parts[1] + "/" + parts[2];
				file = Path.Combine(dataDir, parts[1], parts[2] + ".json");
			}
			else if (parts.Length == 2 && parts[0] == "GOH")
			{
				route = "GOH/" + parts[1];
				file = Path.Combine(dataDir, "GOH", parts[1]);
			}

			string body = null;
			if (route != null)
				lock (answers)
					answers.TryGetValue(route, out body);
			if (body == null && file != null && File.Exists(file))
				body = File.ReadAllText(file);

			string sent = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			if (route != null)
				lock (answers)
					forms[route] = sent;
			// `{field}` in an answer takes the request's field: its posted form, or the URL's GOG/<group>/<name>/<userSN>/<authCode>.
			NameValueCollection fields = HttpUtility.ParseQueryString(sent);
			if (parts.Length == 5 && parts[0] == "GOG")
			{
				fields["userSN"] = parts[3];
				fields["authCode"] = parts[4];
			}
			if (body != null)
				body = Regex.Replace(body, @"\{([A-Za-z]\w*)\}", m => fields[m.Groups[1].Value] is string v ? JsonEncodedText.Encode(v).ToString() : m.Value);

			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
			ctx.Response.StatusCode = body == null ? 404 : 200;
			ctx.Response.ContentType = body == null ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
