using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void ScoreSender() { }
		static void AnimationViewer() { }
		static void Simulation() { }
	}
}
