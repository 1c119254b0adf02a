// Stand-in for the engine's services: time, input (set by the host), screen, application and levels,
// quality, stored settings, resources, the log and web requests. Written for this project from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		internal static void Reset() { time = deltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
	}

	public enum KeyCode { None, Escape, C, L, P, LeftBracket, Backslash, RightBracket, Equals, RightArrow, LeftArrow }

	public static class Input
	{
		public static Vector3 mousePosition;
		static bool held, down, up, pressNext, releaseNext;
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();

		// The host: these take effect in the next frame.
		public static void PressMouse() { pressNext = true; }
		public static void ReleaseMouse() { releaseNext = true; }
		public static void PressKey(KeyCode key) { keysNext.Add(key); }

		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here, while Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void Reset() { held = down = up = pressNext = releaseNext = false; keysDown.Clear(); keysNext.Clear(); mousePosition = Vector3.zero; }
		internal static void BeginFrame()
		{
			down = pressNext && !held; up = releaseNext && held;
			if (down) held = true;
			if (up) held = false;
			pressNext = releaseNext = false;
			keysDown = keysNext;
			keysNext = new HashSet<KeyCode>();
		}
		internal static void EndFrame() { down = up = false; keysDown.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool showCursor = true, fullScreen;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor }

	public static class Application
	{
		// The host plays the levels as the editor does.
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		/// <summary>
		/// This only prints the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	// Kept between runs in one small file (a line a key: name, type, value), read at the first use and
	// written as they change. The host may point it elsewhere.
	public static class PlayerPrefs
	{
		public static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> stored;
		static Dictionary<string, object> values
		{
			get {
				if (stored != null) return stored;
				stored = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						string[] f = line.Split('\t');
						stored[f[0]] = f[1] == "int" ? (object)int.Parse(f[2]) : f[2];
					}
				return stored;
			}
		}
		// The next use reads the file again, as a program started anew does.
		public static void Reload() { stored = null; }
		/// <summary>
		/// Each change rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values) lines.Add(kv.Key + "\t" + (kv.Value is int ? "int" : "string") + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteAll() { values.Clear(); File.Delete(file); }
	}

	public static class Resources
	{
		// The files under Resources/path beside the build; images come as textures of their size.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(dir) || !systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return found.ToArray();
			string[] files = Directory.GetFiles(dir, "*.png");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files) {
				byte[] b = File.ReadAllBytes(file);
				int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				found.Add(new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) });
			}
			return found.ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// A real HTTP request; a coroutine that yields it resumes once it is done.
	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		System.Threading.Tasks.Task<HttpResponseMessage> request;
		string body = "", failure;

		public WWW(string url) { request = client.GetAsync(url); }
		public WWW(string url, WWWForm form) { request = client.PostAsync(url, new FormUrlEncodedContent(form.fields)); }

		public string text { get { Wait(); return body; } }
		public string error { get { Wait(); return failure; } }

		internal void Wait()
		{
			if (request == null) return;
			try {
				HttpResponseMessage response = request.Result;
				body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (AggregateException e) { failure = e.InnerException.Message; }
			request = null;
		}
	}
}
