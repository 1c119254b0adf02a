using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void Game() { Enemies(); }
	}
}
