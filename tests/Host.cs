using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's levels for the tests: each test starts from a fresh engine and reads what was logged.
static class Host
{
	static bool registered;
	static StringWriter log;

	// The tests' stored settings go to a file of their own, gone when they end.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void KeepSettingsApart()
	{
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "PlayerPrefs-" + Guid.NewGuid() + ".txt");
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(PlayerPrefs.file);
	}

	public static void Load(string level)
	{
		if (!registered) { Levels.Register(); registered = true; }
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		log = new StringWriter();
		Console.SetOut(log);
		Commands.Run("load " + level);
	}

	// The Game level without its intro.
	public static void LoadGame()
	{
		Levels.SkipIntro = true;
		Load("Game");
		Levels.SkipIntro = false;
	}

	public static void Do(params string[] commands) { foreach (string c in commands) Commands.Run(c); }

	public static string Log { get { return log.ToString(); } }

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	public static bool Shows(string line) { return GUI.Shown.Contains(line); }
}
