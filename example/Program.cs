// The host example: registers the levels, loads one and runs it on the engine stand-in, reading typed
// commands from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
	public static class Program
	{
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
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// Runs one typed command; what the scripts log prints as it happens.
		public static void Run(string line)
		{
			string[] w = line.Split(' ');
			string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : "";
			switch (w[0]) {
				case "wait": Engine.Run(F(w[1])); break;
				case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); break;
				case "point":
					GameObject target = GameObject.Find(rest);
					if (target == null) { Console.WriteLine("No object " + rest); return; }
					Vector3 p = ViewCamera().WorldToScreenPoint(Center(target));
					Input.mousePosition = new Vector3(p.x, p.y, 0);
					break;
				case "down": Input.PressMouse(); Engine.Step(); break;
				case "up": Input.ReleaseMouse(); Engine.Step(); break;
				case "click": Run("down"); Run("up"); break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
				case "gui": GUI.Click(rest); Engine.Step(); break;
				case "type": GUI.Type(int.Parse(w[1]), rest.Substring(w[1].Length).TrimStart()); Engine.Step(); break;
				case "load": Engine.LoadLevel(rest); Engine.Step(); break;
				case "look": Look(); break;
				default: Console.WriteLine("Unknown command " + w[0]); break;
			}
		}

		static Camera ViewCamera()
		{
			if (Camera.main != null) return Camera.main;
			foreach (GameObject go in Engine.Objects)
				if (go.active && go.camera != null && go.camera.enabled) return go.camera;
			return null;
		}

		static Vector3 Center(GameObject go) { return go.collider != null ? go.collider.bounds.center : go.transform.position; }

		static void Look()
		{
			Console.WriteLine("level " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
			foreach (string s in GUI.Shown) Console.WriteLine("  gui " + s);
			Camera cam = ViewCamera();
			foreach (GameObject go in Engine.Objects) {
				if (!go.active || go.renderer == null || !go.renderer.enabled || cam == null) continue;
				Vector3 p = cam.WorldToScreenPoint(Center(go));
				if (p.z > 0) Console.WriteLine("  " + go.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
			}
		}
	}
}
