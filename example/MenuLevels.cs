using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void Logos() { }
		static void MainMenu() { }
	}
}
