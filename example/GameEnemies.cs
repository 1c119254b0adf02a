using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static EnemyManager Enemies() { return null; }
	}
}
