// The host example: registers the levels, loads one and runs it on the engine stand-in, reading typed
// commands from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Registers the levels, loads the level named by the first argument or Logos through the
		/// same load command a user types, then runs each non-empty trimmed input line until input
		/// ends, and resets the engine.
		/// </summary>
		public static void Main(string[] args)
		{
			Levels.Register();
			Commands.Run("load " + (args.Length > 0 ? args[0] : "Logos"));
			string line;
			while ((line = Console.ReadLine()) != null)
				if (line.Trim().Length > 0) Commands.Run(line.Trim());
			Engine.Reset();
		}
	}

	public static class Commands
	{
		/// <summary>
		/// Invariant culture, so 0.5 parses the same on every locale; text that is no number
		/// throws.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// Runs one typed command; what the scripts log prints as it happens.
		public static void Run(string line)
		{
			string[] w = line.Split(' ');
			// The text after the command word and one space, so point Player Mesh gives Player
			// Mesh; a lone word gives empty text.
			string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : "";
			switch (w[0]) {
				case "wait": Engine.Run(F(w[1])); break;
				case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); break;
				case "point":
					GameObject target = GameObject.Find(rest);
					if (target == null) { Console.WriteLine("No object " + rest); return; }
					// The target's screen position from its collider centre, or its position
					// without one; the depth is dropped.
					Vector3 p = ViewCamera().WorldToScreenPoint(Center(target));
					Input.mousePosition = new Vector3(p.x, p.y, 0);
					break;
				// Down and up each step one frame, so a click presses in one frame and releases in
				// the next.
				case "down": Input.PressMouse(); Engine.Step(); break;
				case "up": Input.ReleaseMouse(); Engine.Step(); break;
				case "click": Run("down"); Run("up"); break;
				// The key name must match a KeyCode name; Enum.Parse throws otherwise.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
				case "gui": GUI.Click(rest); Engine.Step(); break;
				// The first word after type is an index and the rest its text: type 2 hello world
				// gives 2 and hello world.
				case "type": GUI.Type(int.Parse(w[1]), rest.Substring(w[1].Length).TrimStart()); Engine.Step(); break;
				case "load": Engine.LoadLevel(rest); Engine.Step(); break;
				case "look": Look(); break;
				default: Console.WriteLine("Unknown command " + w[0]); break;
			}
		}

		static Camera ViewCamera()
		{
			// Prefers the main camera, else the first active object with an enabled camera in
			// engine order, else null.
			if (Camera.main != null) return Camera.main;
			foreach (GameObject go in Engine.Objects)
				if (go.active && go.camera != null && go.camera.enabled) return go.camera;
			return null;
		}

		static Vector3 Center(GameObject go) { return go.collider != null ? go.collider.bounds.center : go.transform.position; }

		/// <summary>
		/// Up to two decimals without trailing zeros: 0.25 gives 0.25, 1.50 gives 1.5, 3 gives 3.
		/// </summary>
		static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		// The screen and speakers of the stand-in: a line for the state, the GUI, each shown object, each
		// GUITexture, each object whose animation plays and each audio source that plays.
		static void Look()
		{
			Console.WriteLine("level " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture)
				+ ", time scale " + N(Time.timeScale) + ", quality " + QualitySettings.currentLevel + ", cursor " + (Screen.showCursor ? "shown" : "hidden")
				+ (Screen.fullScreen ? ", full screen" : ", windowed"));
			foreach (string s in GUI.Shown) Console.WriteLine("  gui " + s);
			Camera cam = ViewCamera();
			foreach (GameObject go in Engine.Objects) {
				if (!go.active) continue;
				Renderer r = go.renderer;
				// With no camera p stays zero, its z fails the test below and no renderer is
				// listed; z above 0 means in front of the camera, which also keeps Size from
				// getting a null camera.
				Vector3 p = cam == null ? Vector3.zero : cam.WorldToScreenPoint(Center(go));
				if (r != null && r.enabled && p.z > 0)
					Console.WriteLine("  " + go.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y) + Size(go, cam) + Shows(r.sharedMaterial));
				// GUITexture positions are fractions of the screen, scaled here to pixels.
				if (go.guiTexture != null && go.guiTexture.enabled)
					Console.WriteLine("  " + go.name + " (gui texture) at " + Mathf.RoundToInt(go.transform.position.x * Screen.width) + " "
						+ Mathf.RoundToInt(go.transform.position.y * Screen.height) + ", " + (go.guiTexture.texture == null ? "no texture" : go.guiTexture.texture.name));
				string clips = "";
				// Lists each enabled animation state, comma separated.
				if (go.animation != null && go.animation.enabled)
					foreach (AnimationState a in go.animation) if (a.enabled) clips += (clips.Length > 0 ? ", " : "") + a.name;
				if (clips.Length > 0) Console.WriteLine("  " + go.name + " plays " + clips);
				foreach (AudioSource a in go.GetComponents<AudioSource>())
					if (a.enabled && a.isPlaying)
						Console.WriteLine("  " + go.name + " sounds " + (a.clip == null ? "nothing" : a.clip.name) + (a.volume < 1 ? ", volume " + N(a.volume) : ""));
			}
		}

		// The size on screen in pixels of the object's mesh, or of its collider where it has no mesh.
		static string Size(GameObject go, Camera cam)
		{
			MeshFilter filter = go.GetComponent<MeshFilter>();
			Vector3[] points;
			if (filter != null && filter.mesh != null) {
				points = filter.mesh.vertices;
				for (int i = 0; i < points.Length; i++) points[i] = go.transform.TransformPoint(points[i]);
			}
			else if (go.collider != null) {
				Bounds b = go.collider.bounds;
				points = new Vector3[8];
				// Bits of i pick the corner's sign per axis: i 5, bits 1 0 1, gives +x, -y, +z, so
				// 0 to 7 covers all eight corners.
				for (int i = 0; i < 8; i++)
					points[i] = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
			}
			else return "";
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector3 w in points) {
				Vector3 p = cam.WorldToScreenPoint(w);
				// One point at or behind the camera plane leaves the size out.
				if (p.z <= 0) return "";
				minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
				minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
			}
			// An empty mesh leaves min and max at their extremes, so it gives no size.
			return points.Length == 0 ? "" : ", " + Mathf.RoundToInt(maxX - minX) + "x" + Mathf.RoundToInt(maxY - minY);
		}

		// The texture's name (whether a movie plays), the alpha below 1 and the texture offset when not zero.
		static string Shows(Material m)
		{
			if (m == null) return "";
			string s = m.mainTexture == null ? ", no texture" : ", " + m.mainTexture.name;
			// Movies also report whether they play.
			if (m.mainTexture is MovieTexture) s += ((MovieTexture)m.mainTexture).isPlaying ? " (playing)" : " (stopped)";
			if (m.color.a < 1) s += ", alpha " + N(m.color.a);
			if (m.mainTextureOffset.x != 0 || m.mainTextureOffset.y != 0) s += ", offset " + N(m.mainTextureOffset.x) + " " + N(m.mainTextureOffset.y);
			return s;
		}
	}
}
