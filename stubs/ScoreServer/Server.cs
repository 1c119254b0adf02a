// Stand-in for the game's score servers (written for this project, not the real server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ScoreServer {
	public class Server : IDisposable {
		readonly int port;
		readonly Dictionary<string, string> hashes = new Dictionary<string, string>();
		readonly Dictionary<string, int> best = new Dictionary<string, int>();
		readonly List<int> portalScores = new List<int>();
		readonly object gate = new object();
		HttpListener listener;
		Thread thread;

		public Server(int port, string usersFile) {
			this.port = port;
			foreach (string line in File.ReadAllLines(usersFile)) {
				string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 2) continue;
				hashes[parts[0]] = Md5(parts[1]);
				best[parts[0]] = 0;
			}
		}

		public IReadOnlyList<int> PortalScores {
			get { lock (gate) { return portalScores.ToArray(); } }
		}

		public static int FreePort() {
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		public static string Md5(string s) {
			byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(s));
			return Convert.ToHexString(h).ToLowerInvariant();
		}

		public void Start() {
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Stop() {
			if (listener == null) return;
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			listener = null;
		}

		public void Dispose() {
			Stop();
		}

		void Loop() {
			HttpListener l = listener;
			while (l != null && l.IsListening) {
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch (Exception) { return; }
				try { Handle(ctx); } catch (Exception) { }
				try { ctx.Response.Close(); } catch (Exception) { }
			}
		}

		void Handle(HttpListenerContext ctx) {
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath;
			if (req.HttpMethod == "POST" && path == "/server.php") {
				string body;
				using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
				Dictionary<string, string> form = ParseForm(body);
				Reply(ctx, 200, "text/xml", Login(Get(form, "userName"), Get(form, "password"), Get(form, "score")));
			} else if (req.HttpMethod == "GET" && path == "/serverside/oyunOynaPanel.php") {
				int s;
				if (!int.TryParse(req.QueryString["Score"], out s)) {
					Reply(ctx, 400, "text/plain", "Bad Score");
					return;
				}
				lock (gate) portalScores.Add(s);
				Reply(ctx, 200, "text/plain", "OK " + s);
			} else {
				Reply(ctx, 404, "text/plain", "Not found");
			}
		}

		string Login(string name, string password, string scoreText) {
			StringBuilder sb = new StringBuilder("<RESULT>");
			lock (gate) {
				string hash;
				if (name != null && hashes.TryGetValue(name, out hash) && string.Equals(hash, password, StringComparison.OrdinalIgnoreCase)) {
					int s;
					if (int.TryParse(scoreText, out s) && s > best[name]) best[name] = s;
					int mine = best[name];
					int rank = 1 + best.Values.Count(v => v > mine);
					sb.Append("<LOGIN>OK</LOGIN><HIGHSCORE>" + mine + "</HIGHSCORE><RANK>" + rank + "</RANK>");
				} else {
					sb.Append("<LOGIN>FAIL</LOGIN><HIGHSCORE>0</HIGHSCORE><RANK>0</RANK>");
				}
				foreach (KeyValuePair<string, int> kv in best.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key, StringComparer.Ordinal).Take(3)) {
					sb.Append("<USER><USERNAME>" + System.Security.SecurityElement.Escape(kv.Key) + "</USERNAME><SCORE>" + kv.Value + "</SCORE></USER>");
				}
			}
			return sb.Append("</RESULT>").ToString();
		}

		static Dictionary<string, string> ParseForm(string body) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&')) {
				if (pair.Length == 0) continue;
				int i = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
				form[k] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
			}
			return form;
		}

		static string Get(Dictionary<string, string> form, string key) {
			string v;
			return form.TryGetValue(key, out v) ? v : null;
		}

		static void Reply(HttpListenerContext ctx, int status, string type, string text) {
			byte[] data = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type + "; charset=utf-8";
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
